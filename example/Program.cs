// Plays the engine player's part: builds the boot scene's objects, runs frames, sends the app to
// the background and back, and prints what the game did. Scenes are not written (see README).
using System;
using UnityEngine;

static class Program
{
	static void Main()
	{
		Console.WriteLine("== boot (device folder: " + Application.persistentDataPath + ")");
		EngineHost.BeginScene();
		new GameObject("GameMgr", typeof(GameMgr));
		new GameObject("StatusMgr", typeof(StatusMgr));
		new GameObject("TutorialMgr", typeof(TutorialMgr));
		new GameObject("CostumeMgr", typeof(CostumeMgr));
		new GameObject("StaminaMgr", typeof(StaminaMgr));
		new GameObject("SoundMgr", typeof(SoundMgr));
		new GameObject("PresentCodeMgr", typeof(PresentCodeMgr));
		new GameObject("KiiDataMgr", typeof(KiiDataMgr));
		new GameObject("KiiCloudCall", typeof(KiiCloudCall));
		EngineHost.EndScene();
		EngineHost.Step(30);

		StatusMgr status = SingletonMonoBehaviour<StatusMgr>.Instance;
		StaminaMgr stamina = SingletonMonoBehaviour<StaminaMgr>.Instance;
		Console.WriteLine("== DP " + status.dpNum + ", luck " + status.luckNum + ", hearts " + stamina.staminaNum + "/" + stamina.staminaNumMax
			+ ", costumes " + SingletonMonoBehaviour<CostumeMgr>.Instance.costumeNum
			+ ", prologue seen " + SingletonMonoBehaviour<TutorialMgr>.Instance.IsFinished(TutorialMgr.eFlags.HomePrologue)
			+ ", cloud user " + PlayerPrefs.GetString("Kii_UserName", "(none)"));

		Console.WriteLine("== pause");
		EngineHost.Pause(true);
		EngineHost.Step();
		Console.WriteLine("== resume");
		EngineHost.Pause(false);
		EngineHost.Step(30);
		EngineHost.Quit();
		Console.WriteLine("== config version " + KiiDataMgr.kiiData.version + ", news " + KiiDataMgr.kiiData.announce);
	}
}
