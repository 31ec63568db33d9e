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

	/// <summary>The boot scene's objects, created together as the scene would hold them, then one frame.</summary>
	protected static void Boot()
	{
		EngineHost.BeginScene();
		foreach (Type t in new[] { typeof(GameMgr), typeof(StatusMgr), typeof(TutorialMgr), typeof(CostumeMgr), typeof(StaminaMgr),
			typeof(SoundMgr), typeof(PresentCodeMgr), typeof(KiiDataMgr), typeof(KiiCloudCall) })
			new GameObject(t.Name, t);
		EngineHost.EndScene();
		EngineHost.Step();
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
		Boot();
		Mgr<TutorialMgr>().SetFlag(TutorialMgr.eFlags.HomePrologue);
		EngineHost.Step();
		Relaunch();
		Assert.NotNull(KiiCorp.Cloud.Storage.KiiUser.CurrentUser);
	}

	protected static T Mgr<T>() where T : MonoBehaviour { return SingletonMonoBehaviour<T>.Instance; }

	public void Dispose()
	{
		EngineHost.Restart();
		try { Directory.Delete(root, true); } catch (IOException) { }
	}
}
