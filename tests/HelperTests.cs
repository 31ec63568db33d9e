/*
 * Checks the screen-fitting and view helpers and the frame rate display on the fewest objects each
 * needs, with Screen.width and Screen.height set by hand before a scene and changed between
 * frames. Make creates one GameObject with the given component types and returns the requested
 * component, adding it only when none came with those types. The Near overloads compare floats,
 * rects and vectors field by field to three decimal places.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Screen fitting and view helpers, and the frame rate display, each on the few objects it acts on.</summary>
public class HelperTests : GameTest
{
	static T Make<T>(string name, params Type[] more) where T : Component
	{
		GameObject go = new GameObject(name, more);
		// Reuses the T already on the object, as with a Camera the extra types brought, and adds
		// one only when absent.
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	/// <summary>
	/// Precision 3 rounds both values to three decimals before comparing.
	/// </summary>
	static void Near(float expected, float actual) { Assert.Equal(expected, actual, 3); }
	static void Near(Rect expected, Rect actual) { Near(expected.x, actual.x); Near(expected.y, actual.y); Near(expected.width, actual.width); Near(expected.height, actual.height); }
	static void Near(Vector3 expected, Vector3 actual) { Near(expected.x, actual.x); Near(expected.y, actual.y); Near(expected.z, actual.z); }

	[Fact]
	public void CameraRatioLetterboxesTo960x640AndRefitsWhenTheScreenChanges()
	{
		Screen.width = 1136;
		Screen.height = 640;
		EngineHost.BeginScene();
		Camera game = Make<Camera>("Game", typeof(CameraRatio));
		Camera pad = Make<Camera>("Pad", typeof(CameraRatio));
		pad.GetComponent<CameraRatio>().padding = true;
		EngineHost.EndScene();
		EngineHost.Step();
		// At 1136 by 640 the game camera keeps a 960-wide slot, 960/1136 ≈ 0.845 of the width,
		// centred, at size 320; the padded camera keeps the full rect.
		float share = 960f / 1136f;
		Near(new Rect((1 - share) / 2, 0, share, 1), game.rect);
		Assert.Equal(320f, game.orthographicSize);
		Near(new Rect(0, 0, 1, 1), pad.rect);

		Screen.width = 640;
		Screen.height = 1136;
		EngineHost.Step();
		// In portrait 960 by 640 scales to 640 by 426.7, which is 640/960*640/1136 ≈ 0.376 of the
		// height, centred vertically.
		share = 640f / 960f * 640f / 1136f;
		Near(new Rect(0, (1 - share) / 2, 1, share), game.rect);
		Near(new Rect(0, 0, 1, 1), pad.rect);
		// The padded camera fills the screen and takes half its height, 568, as its size.
		Assert.Equal(568f, pad.orthographicSize);
	}

	[Fact]
	public void CameraRatioKeepsTheWidthOrScalesTheSizeWhenAskedAndFitsFromTheCamerasStartingRect()
	{
		EngineHost.BeginScene();
		Camera Fit(string name, Action<CameraRatio> set)
		{
			Camera c = Make<Camera>(name, typeof(CameraRatio));
			set(c.GetComponent<CameraRatio>());
			return c;
		}
		Camera width = Fit("Width", r => r.rectType = CameraRatio.E_RectType.eRect_Width);
		Camera size = Fit("Size", r => r.isRectChange = false);
		Camera half = Fit("Half", r => r.heightSize = 100);
		half.rect = new Rect(0.5f, 0, 0.5f, 1);
		EngineHost.EndScene();
		EngineHost.Step();
		float share = 640f / 960f * 640f / 1136f;
		// eRect_Width keeps the full rect in portrait.
		Near(new Rect(0, 0, 1, 1), width.rect);
		Near(new Rect(0, 0, 1, 1), size.rect);
		// With isRectChange false the rect stays full and the size grows instead: 320 * 1.5 *
		// 1136/640 = 852.
		Near(320f * 1.5f * 1136f / 640f, size.orthographicSize);
		// The half camera fits within its starting rect, x 0.5 to 1; heightSize 100 sets its size.
		Near(new Rect(0.5f, (1 - share) / 2, 0.5f, share), half.rect);
		Assert.Equal(100f, half.orthographicSize);

		Screen.width = 1136;
		Screen.height = 640;
		EngineHost.Step();
		share = 960f / 1136f;
		Near(new Rect((1 - share) / 2, 0, share, 1), width.rect);
		Near(new Rect((1 - share) / 2, 0, share, 1), size.rect);
		Assert.Equal(320f, size.orthographicSize);
		// In landscape the half camera takes the right half of the 0.845 slot: x = 0.077 + 0.423 =
		// 0.5, width 0.423.
		Near(new Rect((1 - share) / 2 + 0.5f * share, 0, 0.5f * share, 1), half.rect);
	}

	[Fact]
	public void AnAnchorMovesToItsCornerOrEdgeOfTheCamerasViewPlusItsOffset()
	{
		Screen.width = 1000;
		Screen.height = 500;
		EngineHost.BeginScene();
		Camera cam = Make<Camera>("UICamera");
		cam.orthographicSize = 250;
		cam.rect = new Rect(0.1f, 0, 0.8f, 1);
		AnchorScript Anchor(AnchorScript.E_Anchor type)
		{
			AnchorScript a = Make<AnchorScript>(type.ToString());
			a.transform.position = new Vector3(7, 30, 5);
			a.UICamera = cam;
			a.anchortype = type;
			a.Offset = new Vector2(10, -5);
			return a;
		}
		AnchorScript leftUp = Anchor(AnchorScript.E_Anchor.LeftUp), right = Anchor(AnchorScript.E_Anchor.Right), rightDown = Anchor(AnchorScript.E_Anchor.RightDown);
		EngineHost.EndScene();
		// No frame is stepped. The 0.8 viewport gives an 800 by 500 view at size 250, edges x ±400
		// and y ±250; LeftUp goes to (-400, 250) plus offset (10, -5), Right moves x only and
		// keeps y 30 plus offset, and z stays 5.
		Near(new Vector3(-390, 245, 5), leftUp.transform.position);
		Near(new Vector3(410, 25, 5), right.transform.position);
		Near(new Vector3(410, -255, 5), rightDown.transform.position);
	}

	[Fact]
	public void AViewportCameraFitsItsRectAndSizeBetweenTwoPoints()
	{
		Screen.width = 1000;
		Screen.height = 500;
		EngineHost.BeginScene();
		Camera main = Make<Camera>("Main");
		main.tag = "MainCamera";
		main.orthographicSize = 250;
		UIViewport view = Make<UIViewport>("View", typeof(Camera));
		view.topLeft = Make<Transform>("TopLeft");
		view.bottomRight = Make<Transform>("BottomRight");
		view.topLeft.position = new Vector3(-400, 200, 0);
		view.bottomRight.position = new Vector3(100, -150, 0);
		view.fullSize = 250;
		EngineHost.EndScene();
		EngineHost.Step();
		// The main camera spans x ±500 and y ±250; corners (-400, 200) and (100, -150) map to x
		// 0.1 to 0.6 and y 0.2 to 0.9, and size is 250 * 0.7 = 175.
		Near(new Rect(0.1f, 0.2f, 0.5f, 0.7f), view.camera.rect);
		Near(175f, view.camera.orthographicSize);
	}

	[Fact]
	public void TheMaskPlacesABlackBarEachSideOfA16To9View()
	{
		Screen.width = 1280;
		Screen.height = 600;
		EngineHost.BeginScene();
		MaskObject mask = Make<MaskObject>("Mask");
		Transform Part(string name, Type type)
		{
			Transform t = Make<Transform>(name, type);
			t.parent = mask.transform;
			return t;
		}
		Part("Camera", typeof(Camera)).GetComponent<Camera>().orthographicSize = 300;
		Transform left = Part("Left", typeof(MeshRenderer)), right = Part("Right", typeof(MeshRenderer));
		EngineHost.EndScene();
		EngineHost.Step();
		// At 1280 by 600 a 16:9 view is 1066.7 wide, leaving a 106.7 bar each side, centred at
		// ±586.7 and scaled to the 600 height the size-300 camera shows.
		float view = 600 * 16f / 9f, bar = (1280 - view) / 2;
		Near(new Vector3(-(view + bar) / 2, 0, 0), left.position);
		Near(new Vector3((view + bar) / 2, 0, 0), right.position);
		Near(new Vector3(bar, 600, 1), right.localScale);
		Assert.Equal(Color.black, left.renderer.material.color);
		Near(Vector3.zero, mask.transform.position);
	}

	[Fact]
	public void ASpriteBillboardFacesAPerspectiveCameraAndLooksDownZForAnOrthographicOne()
	{
		EngineHost.BeginScene();
		Camera eye = Make<Camera>("Eye");
		eye.orthographic = false;
		eye.transform.position = new Vector3(0, 0, -10);
		SpriteBillboard sprite = Make<SpriteBillboard>("Sprite");
		sprite.transform.position = new Vector3(5, 0, 0);
		EngineHost.EndScene();
		EngineHost.Step();
		// The perspective camera at (0, 0, -10) makes the sprite at (5, 0, 0) face along (-5, 0,
		// -10) normalized.
		Near(new Vector3(-5, 0, -10).normalized, sprite.transform.rotation * Vector3.forward);

		eye.orthographic = true;
		EngineHost.Step();
		Near(Vector3.forward, sprite.transform.rotation * Vector3.forward);
	}

	[Fact]
	public void WidgetHelpersCopyColourAndGiveEdgesByPivotAndAVirtualPrefabLeavesAtRunTime()
	{
		EngineHost.BeginScene();
		UIWidget source = Make<UIWidget>("Source");
		ColorSync sync = Make<ColorSync>("Copy", typeof(UIWidget));
		EngineHost.Bind(sync, "srcObj", source);
		GameObject placeholder = new GameObject(">PrefabInPrefab Chest", typeof(PrefabInPrefabAsset.VirtualPrefab));
		GameObject misnamed = new GameObject("Chest", typeof(PrefabInPrefabAsset.VirtualPrefab));
		EngineHost.EndScene();
		// The colour is set after EndScene, so the copy seen after the next Step is the sync's
		// own.
		source.color = new Color(1, 0, 0, 0.5f);
		EngineHost.Step();
		Assert.Equal(new Color(1, 0, 0, 0.5f), sync.GetComponent<UIWidget>().color);
		// A VirtualPrefab named with the >PrefabInPrefab prefix destroys its object; under any
		// other name only the component goes.
		Assert.False(placeholder);
		Assert.True(misnamed && misnamed.GetComponent<PrefabInPrefabAsset.VirtualPrefab>() == null);

		UIWidget w = Make<UIWidget>("Widget");
		w.transform.localPosition = new Vector3(20, 10, 0);
		w.width = 100;
		w.height = 40;
		// From position (20, 10) at 100 by 40: TopLeft gives edges 20 to 120 and -30 to 10; Center
		// gives -30 to 70 and -10 to 30.
		foreach ((UIWidget.Pivot pivot, float left, float right, float bottom, float top) in new[] {
			(UIWidget.Pivot.TopLeft, 20f, 120f, -30f, 10f), (UIWidget.Pivot.Right, -80f, 20f, -10f, 30f),
			(UIWidget.Pivot.Bottom, -30f, 70f, 10f, 50f), (UIWidget.Pivot.Center, -30f, 70f, -10f, 30f) }) {
			w.pivot = pivot;
			Assert.Equal((left, right, bottom, top), (w.GetLocalLeft(), w.GetLocalRight(), w.GetLocalBottom(), w.GetLocalTop()));
		}
	}

	[Fact]
	public void TheFrameRateShowsEveryHalfSecond()
	{
		GUIText label = Make<GUIText>("Fps", typeof(FpsScript));
		int frames = 0;
		// The first reading lands after 15 to 17 frames, half a second at the roughly 30 frames
		// per second the reading shows.
		while (label.text == "" && frames < 60) { EngineHost.Step(); frames++; }
		Assert.InRange(frames, 15, 17);
		string first = label.text;
		Assert.StartsWith("FPS:", first);
		// Fourteen more frames leave the text alone and it changes within three more, so it
		// updates about every 15 frames.
		EngineHost.Step(14);
		Assert.Equal(first, label.text);
		Assert.True(EngineHost.StepUntil(() => label.text != first, 3));
		// The number after FPS: is parsed with the invariant culture so its decimal point reads
		// the same on any machine.
		Assert.InRange(float.Parse(label.text.Substring(4), System.Globalization.CultureInfo.InvariantCulture), 29f, 31f);
	}
}
