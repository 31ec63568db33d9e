// Plays the engine player's part: builds the boot scene's objects and then the title scene's
// (Level0), runs frames, taps, agrees, and prints what the game did; then sends the app to the
// background and back. Scenes are not written (see README): the objects they hold are made here.
using System;
using UnityEngine;

static class Program
{
	static void Main()
	{
		Console.WriteLine("== boot (device folder: " + Application.persistentDataPath + ")");
		EngineHost.BeginScene();
		foreach (Type t in new[] { typeof(GameMgr), typeof(StatusMgr), typeof(TutorialMgr), typeof(CostumeMgr), typeof(StaminaMgr),
			typeof(SoundMgr), typeof(PresentCodeMgr), typeof(KiiDataMgr), typeof(KiiCloudCall), typeof(SoundDriver), typeof(InputMgr) })
			new GameObject(t.Name, t);
		// The title scene: the interface root with its camera, and Level0 with its "tap to start" sprite.
		GameObject root = new GameObject("UI Root", typeof(UIRoot), typeof(UIPanel));
		new GameObject("Camera", typeof(Camera), typeof(UICamera)).transform.parent = root.transform;
		GameObject tapStart = new GameObject("TapStart", typeof(UISprite));
		tapStart.transform.parent = root.transform;
		tapStart.SetActive(false);
		EngineHost.Bind(new GameObject("Level0", typeof(Level0)).GetComponent<Level0>(), "sprTapStart", tapStart.GetComponent<UISprite>());
		EngineHost.EndScene();
		EngineHost.Step();

		StatusMgr status = SingletonMonoBehaviour<StatusMgr>.Instance;
		StaminaMgr stamina = SingletonMonoBehaviour<StaminaMgr>.Instance;
		Console.WriteLine("== DP " + status.dpNum + ", luck " + status.luckNum + ", hearts " + stamina.staminaNum + "/" + stamina.staminaNumMax
			+ ", costumes " + SingletonMonoBehaviour<CostumeMgr>.Instance.costumeNum
			+ ", cloud user " + PlayerPrefs.GetString("Kii_UserName", "(none)"));

		AudioSource voice = SingletonMonoBehaviour<SoundDriver>.Instance.GetComponent<AudioSource>();
		Console.WriteLine("== title: greeting " + (voice.clip == null ? "(none)" : voice.clip.name));
		EngineHost.StepUntil(() => tapStart.activeSelf);
		Console.WriteLine("== \"tap to start\" shown; tap");
		Input.SetMouseButton(0, true);
		EngineHost.Step();
		Input.SetMouseButton(0, false);
		EngineHost.Step(10);
		if (PopupWindow.instance != null && PopupWindow.instance.type == PopupWindow.eType.FirstConfirm) {
			Console.WriteLine("== agreement popup open; agree");
			UICamera.Click(PopupWindow.instance.transform.Find("Window/ButtonYes").gameObject);
		} else {
			Console.WriteLine("== no agreement popup (agreed before)" + (PopupWindow.instance != null ? "; news popup open, close it" : ""));
			if (PopupWindow.instance != null) UICamera.Click(PopupWindow.instance.transform.Find("Window/ButtonClose").gameObject);
		}
		EngineHost.StepUntil(() => Application.loadedLevelName == "PreviewHome");
		Console.WriteLine("== faded out; scene asked for: " + Application.loadedLevelName + ", agreed " + status.isConfirmedAgreement);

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
