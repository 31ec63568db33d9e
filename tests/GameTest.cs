using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test is a new phone: its own device and cloud folders, and the app started anew.
/// </summary>
public abstract class GameTest : IDisposable
{
	readonly string root = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	protected readonly string device, cloud;

	protected GameTest()
	{
		device = Path.Combine(root, "device");
		cloud = Path.Combine(root, "cloud");
		Environment.SetEnvironmentVariable("GAME_DEVICE_DIR", device);
		Environment.SetEnvironmentVariable("GAME_CLOUD_DIR", cloud);
		Environment.SetEnvironmentVariable("GAME_QUIET", "1");
		EngineHost.Restart();
		UnityEngine.Random.seed = 1;
	}

	/// <summary>
	/// The boot scene's objects, created together as the scene would hold them, then one frame; the
	/// stories and tutorials named are the ones the player has already seen.
	/// </summary>
	protected static void Boot(params TutorialMgr.eFlags[] seen)
	{
		EngineHost.BeginScene();
		foreach (Type t in new[] { typeof(GameMgr), typeof(StatusMgr), typeof(TutorialMgr), typeof(CostumeMgr), typeof(StaminaMgr),
			typeof(SoundMgr), typeof(PresentCodeMgr), typeof(KiiDataMgr), typeof(KiiCloudCall) })
			new GameObject(t.Name, t);
		EngineHost.EndScene();
		EngineHost.Step();
		foreach (TutorialMgr.eFlags f in seen) Mgr<TutorialMgr>().SetFlag(f);
	}

	/// <summary>The app is killed and launched again on the same device.</summary>
	protected static void Relaunch()
	{
		EngineHost.Quit();
		EngineHost.Restart();
		Boot();
	}

	/// <summary>A new phone after the prologue: registered and logged in.</summary>
	protected static void LoggedIn()
	{
		Boot(TutorialMgr.eFlags.HomePrologue);
		EngineHost.Step();
		Relaunch();
		Assert.NotNull(KiiCorp.Cloud.Storage.KiiUser.CurrentUser);
	}

	// ---- what a scene holds, made by hand ----

	protected static GameObject Child(GameObject parent, string name, params Type[] types)
	{
		GameObject go = new GameObject(name, types);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>A NumberSprites with its digit sprites, each with the Animator the counter animation plays.</summary>
	protected static NumberSprites Number(GameObject parent, string name, int digits)
	{
		GameObject go = Child(parent, name, typeof(NumberSprites));
		UISprite[] sprites = new UISprite[digits];
		for (int i = 0; i < digits; i++) {
			sprites[i] = Child(go, "Digit" + i, typeof(UISprite), typeof(Animator)).GetComponent<UISprite>();
			sprites[i].transform.localPosition = new Vector3(20 * i, 0, 0);
		}
		return EngineHost.Bind(go.GetComponent<NumberSprites>(), "sprites", sprites);
	}

	/// <summary>A button whose onClick calls the target's method, as the scene binds it.</summary>
	protected static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method)
	{
		UIButton button = Child(parent, name, typeof(UIButton)).GetComponent<UIButton>();
		button.onClick.Add(new EventDelegate { target = target, methodName = method });
		return button;
	}

	protected static T Mgr<T>() where T : MonoBehaviour { return SingletonMonoBehaviour<T>.Instance; }

	public void Dispose()
	{
		EngineHost.Restart();
		try { Directory.Delete(root, true); } catch (IOException) { }
	}
}
