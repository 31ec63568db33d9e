/*
 * Builds the debug menu and the cloud debug screen by hand on the booted managers, presses their
 * buttons with UICamera.Click, and checks the save by relaunching. Button wires each button's
 * onClick to the script method of the same name, which is also the button's object name. The
 * second test first registers an account, then reads and writes the cloud directory's bucket files
 * directly to see what the screen uploaded and deleted.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

/// <summary>The debug menu (TestScript) and the cloud debug screen (KiiCloudData_Debug), on the boot objects.</summary>
public class DebugTests : GameTest
{
	/// <summary>
	/// Like GameTest.Child, but takes a Transform as the parent.
	/// </summary>
	static GameObject Node(string name, Transform parent, params Type[] types)
	{
		GameObject go = new GameObject(name, types);
		go.transform.parent = parent;
		return go;
	}

	/// <summary>A button of the screen whose onClick calls the script's method, as the scene wires it.</summary>
	static GameObject Button(MonoBehaviour script, string method)
	{
		GameObject go = Node(method, script.transform, typeof(UIButton));
		go.GetComponent<UIButton>().onClick.Add(new EventDelegate { target = script, methodName = method });
		return go;
	}

	[Fact]
	public void TheDebugMenuShowsTheBuildAndScreenAndEachButtonChangesTheKeptSave()
	{
		Boot();
		EngineHost.BeginScene();
		TestScript menu = new GameObject("TestScript", typeof(TestScript), typeof(UIPanel)).GetComponent<TestScript>();
		menu.debugInfo = Node("Info", menu.transform, typeof(UILabel)).GetComponent<UILabel>();
		string[] names = { "OnClickLuckPlus", "OnClickDpPlus", "OnClickCostumeComplete", "OnClickEventComplete", "OnClickFormat", "OnClickCommDebugButton" };
		GameObject[] buttons = names.Select(n => Button(menu, n)).ToArray();
		EngineHost.EndScene();
		EngineHost.Step();
		// The info label lists the version, dpi 326 and the panel and screen sizes of 640 by 1136,
		// each line ending in a newline.
		Assert.Equal("ver.1.0.4\ndpi : 326\nUIPanel.width : 640\nUIPanel.height : 1136\nScreen.width : 640\nScreen.height : 1136\n", menu.debugInfo.text);

		int luck = Mgr<StatusMgr>().luckNum, dp = Mgr<StatusMgr>().dpNum;
		// Only the first four buttons are pressed: luck, DP, all costumes, all events; format and
		// the cloud debug button come after the relaunch.
		for (int i = 0; i < 4; i++) UICamera.Click(buttons[i]);
		EngineHost.Step();
		Relaunch();
		// One press each adds 10 luck and 1000 DP.
		Assert.Equal(luck + 10, Mgr<StatusMgr>().luckNum);
		Assert.Equal(dp + 1000, Mgr<StatusMgr>().dpNum);
		Assert.Equal(CostumeMgr.COSTUME_NUM_MAX, Mgr<CostumeMgr>().costumeNum);
		// Each costume past the first raised the heart speed one level, up to the master's last.
		Assert.Equal(6, Mgr<StaminaMgr>().staminaSpeedLv);
		// Every tutorial flag from 0 up to but not including Max is finished after the event
		// button.
		Assert.True(Enum.GetValues<TutorialMgr.eFlags>().Where(f => f >= 0 && f < TutorialMgr.eFlags.Max).All(Mgr<TutorialMgr>().IsFinished));

		EngineHost.BeginScene();
		// The menu is built again in a new scene because the relaunch ended the first one.
		menu = new GameObject("TestScript", typeof(TestScript), typeof(UIPanel)).GetComponent<TestScript>();
		menu.debugInfo = Node("Info", menu.transform, typeof(UILabel)).GetComponent<UILabel>();
		GameObject format = Button(menu, "OnClickFormat"), comm = Button(menu, "OnClickCommDebugButton");
		EngineHost.EndScene();
		EngineHost.Step();
		UICamera.Click(format);
		// Format clears the save and the cloud debug button loads KiiDebugMenu; after the relaunch
		// luck and DP are 0, one costume is owned, speed level is 0 and the prologue is unseen.
		UICamera.Click(comm);
		EngineHost.Step();
		Assert.Equal("KiiDebugMenu", Application.loadedLevelName);
		Relaunch();
		Assert.Equal((0, 0), (Mgr<StatusMgr>().luckNum, Mgr<StatusMgr>().dpNum));
		Assert.Equal(1, Mgr<CostumeMgr>().costumeNum);
		Assert.Equal(0, Mgr<StaminaMgr>().staminaSpeedLv);
		Assert.False(Mgr<TutorialMgr>().IsFinished(TutorialMgr.eFlags.HomePrologue));
	}

	[Fact]
	public void TheCloudDebugScreenUploadsItsConfigDeletesTheBucketAndDropsTheUser()
	{
		// Setting the prologue flag and relaunching registers an account; its name is kept to
		// compare with the one made after the user is dropped.
		Boot(TutorialMgr.eFlags.HomePrologue);
		EngineHost.Step();
		Relaunch();
		string first = PlayerPrefs.GetString("Kii_UserName");

		EngineHost.BeginScene();
		GameObject launcher = new GameObject("Launcher", typeof(KiiCloudData_Debug));
		KiiCloudData_Debug screen = launcher.GetComponent<KiiCloudData_Debug>();
		Transform contents = Node("Contents", Node("UI Root", launcher.transform).transform).transform;
		UILabel version = Node("Label", Node("Input", contents).transform, typeof(UILabel)).GetComponent<UILabel>();
		Node("UILabel_on", Node("CheckPresentCode", contents).transform);
		// The uploaded flags follow these children: the present code's UILabel_on is active and
		// the AppVador one is not, giving true and false.
		Node("UILabel_on", Node("CheckAppVador", contents).transform).SetActive(false);
		GameObject upload = Button(screen, "upload_config"), delete = Button(screen, "all_delete_asset");
		GameObject forget = Button(screen, "OnClickUserDelete"), exit = Button(screen, "OnClickExit");
		EngineHost.EndScene();
		EngineHost.Step();
		Assert.Equal(GameDefine.APP_VERSION, version.text);

		// The edited label text, not the app version, is what the upload sends.
		version.text = "1.0.5";
		UICamera.Click(upload);
		// Exactly one bucket folder exists after the upload; its objects folder holds a JSON file
		// per object.
		string bucket = Path.Combine(Assert.Single(Directory.GetDirectories(Path.Combine(cloud, "buckets"))), "objects");
		using (JsonDocument sent = JsonDocument.Parse(File.ReadAllText(Path.Combine(bucket, "MasterData00_Debug.json")))) {
			JsonElement o = sent.RootElement;
			Assert.Equal(("1.0.5", true, false), (o.GetProperty("Version").GetString(), o.GetProperty("PresentCode").GetBoolean(), o.GetProperty("AD_AppVador").GetBoolean()));
		}

		// The operators' other objects in the bucket go too.
		File.WriteAllText(Path.Combine(bucket, "StoreData_iOS.json"), "{}");
		// The delete empties the objects folder, the hand-written file included.
		UICamera.Click(delete);
		Assert.Empty(Directory.GetFiles(bucket));

		// Dropping the user and exiting loads Seq_Test; the next launch registers a new GUID-named
		// account, so two user folders exist.
		UICamera.Click(forget);
		UICamera.Click(exit);
		EngineHost.Step();
		Assert.Equal("Seq_Test", Application.loadedLevelName);
		Relaunch();
		string second = PlayerPrefs.GetString("Kii_UserName");
		Assert.True(Guid.TryParse(second, out _) && second != first);
		Assert.Equal(2, Directory.GetDirectories(Path.Combine(cloud, "users")).Length);
	}
}
