/*
 * Drives the animation viewer's immediate-mode GUI and its orbiting camera with simulated clicks,
 * keys and touches. The first test builds a camera, a target, the viewer, a light and two animated
 * characters, then taps drawn controls by their text. The second test builds only the camera and
 * input objects. It measures the camera's distance and yaw around a target at the origin after
 * each input.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The animation viewer and its orbiting camera, on the objects the viewer's scene would hold.</summary>
public class ViewerTests : GameTest
{
	/// <summary>Taps the GUI control last drawn with that text (the leftmost or rightmost of its namesakes), then lets two frames run.</summary>
	static void Tap(string text, bool rightmost = false)
	{
		// Controls that share a text are ordered left to right, which is how the tests tell the
		// clip arrows (rightmost) from the character arrows (leftmost).
		var named = GUI.drawn.Where(c => c.text == text).OrderBy(c => c.rect.x);
		GUI.Click((rightmost ? named.Last() : named.First()).rect.center);
		EngineHost.Step(2);
	}

	static bool Shown(string text) { return GUI.drawn.Any(c => c.text == text); }

	static Animation Chara(string name, Transform parent, float x, params string[] clips)
	{
		GameObject go = new GameObject(name, typeof(Animation));
		go.transform.parent = parent;
		go.transform.position = new Vector3(x, 0, 0);
		return EngineHost.Bind(go.GetComponent<Animation>(), "clips", clips);
	}

	[Fact]
	public void TheViewerStepsThroughClipsPlaysThemSwitchesCharactersAndTogglesItsPanels()
	{
		EngineHost.BeginScene();
		GameObject eye = new GameObject("Main Camera", typeof(Camera), typeof(CameraScript));
		Transform target = new GameObject("Target").transform;
		target.position = new Vector3(0, 1, 0);
		eye.GetComponent<CameraScript>().target = target;
		GameObject go = new GameObject("AnimationViewer", typeof(AnimationViewer), typeof(AnimationViewerEnvironment));
		AnimationViewer viewer = go.GetComponent<AnimationViewer>();
		viewer.cameraTarget = target;
		viewer.fps = new GameObject("Fps", typeof(GUIText), typeof(FpsScript));
		Light light = new GameObject("Light", typeof(Light)).GetComponent<Light>();
		go.GetComponent<AnimationViewerEnvironment>().dirlight = light;
		Transform charas = new GameObject("Characters", typeof(AnimationViewerCharacter)).transform;
		Animation girl = Chara("Girl", charas, 0, "Idle", "Walk", "Run");
		Chara("Robot", charas, 10, "Stand", "Wave");
		EngineHost.EndScene();
		EngineHost.Step();
		// At start only an unlabelled control and the UI toggle are drawn, and the fps display is
		// off. Tapping UI opens the panels and turns it on.
		Assert.Equal(new[] { "", "UI" }, GUI.drawn.Select(c => c.text));
		Assert.False(viewer.fps.activeSelf);

		Tap("UI");
		Assert.True(Shown("Idle") && Shown("Girl") && viewer.fps.activeSelf);
		Tap(">", true);
		Assert.True(Shown("Walk"));
		// Clips wrap in both directions: stepping back twice from Walk gives Run, and stepping
		// forward from Run gives Idle.
		Tap("<", true);
		Tap("<", true);
		Assert.True(Shown("Run"));
		Tap("Run");
		Assert.True(girl.IsPlaying("Run"));
		Tap(">", true);
		Assert.True(Shown("Idle"));
		// CrossFade starts Idle while Run is still playing.
		Tap("CrossFade");
		Assert.True(girl.IsPlaying("Idle") && girl.IsPlaying("Run"));

		Tap(">");
		// Switching to Robot moves the camera target to the robot's x of 10 and keeps its height
		// of 1.
		Assert.True(Shown("Robot") && Shown("Stand"));
		Assert.Equal(new Vector3(10, 1, 0), target.position);

		// Shadow sets hard shadows and LightRotate turns the light. UI then closes the panels,
		// leaving two controls with fps off.
		Tap("Shadow");
		Assert.Equal(LightShadows.Hard, light.shadows);
		Tap("LightRotate");
		Assert.NotEqual(Vector3.forward, light.transform.rotation * Vector3.forward);
		Tap("UI");
		Assert.Equal(2, GUI.drawn.Count);
		Assert.False(viewer.fps.activeSelf);
	}

	[Fact]
	public void TheCameraZoomsWithKeysAndPinchesWithinItsLimitsAndTurnsAQuarterPerKeyOrTwist()
	{
		EngineHost.BeginScene();
		CameraScript cam = new GameObject("Main Camera", typeof(Camera), typeof(CameraScript)).GetComponent<CameraScript>();
		cam.target = new GameObject("Target").transform;
		new GameObject("Input", typeof(InputScript));
		EngineHost.EndScene();
		EngineHost.Step();
		float Distance() { return cam.transform.position.magnitude; }
		// Yaw is the camera's heading in degrees around the target, taken from atan2 of its
		// negated x and z. The camera starts 20 away at a yaw of 45.
		float Yaw() { Vector3 p = cam.transform.position; return (float)(Math.Atan2(-p.x, -p.z) * 180 / Math.PI); }
		void Hold(string key, int frames) { Input.SetKey(key, true); EngineHost.Step(frames); Input.SetKey(key, false); }
		void Fingers(TouchPhase phase, Vector2 a, Vector2 b, int frames = 1)
		{
			Input.SetTouches(new Touch { fingerId = 0, position = a, phase = phase }, new Touch { fingerId = 1, position = b, phase = phase });
			EngineHost.Step(frames);
		}
		Assert.Equal(20f, Distance(), 3);
		Assert.Equal(45f, Yaw(), 3);

		// Holding z for 10 frames moves the camera out from 20 to 34.5, and holding x for 20
		// frames brings it back in to 30.
		Hold("z", 10);
		Assert.Equal(34.5f, Distance(), 3);
		Hold("x", 20);
		Assert.Equal(30f, Distance(), 3);

		// Fingers closing to half their spread double the distance, up to the limit.
		Fingers(TouchPhase.Began, new Vector2(100, 500), new Vector2(300, 500));
		// The spread drops from 200 to 100, taking the distance from 30 to 60. A drop from 100 to
		// 20 would give 300, but the distance stops at 100.
		Fingers(TouchPhase.Moved, new Vector2(150, 500), new Vector2(250, 500));
		Assert.Equal(60f, Distance(), 3);
		Fingers(TouchPhase.Moved, new Vector2(190, 500), new Vector2(210, 500));
		Assert.Equal(100f, Distance(), 3);

		// A twist past 35 degrees turns a quarter, as does a tap of A.
		Fingers(TouchPhase.Began, new Vector2(0, 0), new Vector2(200, 0));
		// The second finger swings from 0 to 45 degrees around the first, moving the yaw from 45
		// to 135. Holding A adds another 90, giving 225, which reads as -135, and the distance
		// stays at 100.
		Fingers(TouchPhase.Moved, new Vector2(0, 0), new Vector2(141, 141), 12);
		Input.SetTouches();
		Assert.Equal(135f, Yaw(), 3);
		Hold("a", 12);
		Assert.Equal(-135f, Yaw(), 3);
		Assert.Equal(100f, Distance(), 3);

		// A fast drag runs the goal 200 degrees ahead: the camera turns all the way and keys work again.
		Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(0, 300), phase = TouchPhase.Began });
		EngineHost.Step();
		// A 1200-pixel drag in one frame moves the goal from -135 to 65, which the camera reaches
		// within 30 frames. A then adds 90, giving 155.
		Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(1200, 300), phase = TouchPhase.Moved });
		EngineHost.Step();
		Input.SetTouches();
		EngineHost.Step(30);
		Assert.Equal(65f, Yaw(), 3);
		Hold("a", 12);
		Assert.Equal(155f, Yaw(), 3);
	}
}
