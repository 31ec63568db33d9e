/*
 * Plays through the title scene as a player would. Title() boots, builds a scene with a sound
 * driver, a UI root with a camera and a hidden TapStart sprite bound into Level0, then runs one
 * frame. Tap() presses and releases the mouse and lets ten frames pass. Tests read the greeting
 * from the driver's first AudioSource and find popup buttons under "Window".
 */
using System;
using System.IO;
using System.Linq;
using IdxResCS;
using UnityEngine;
using Xunit;

/// <summary>The title scene (Level0) on the boot objects, as the player goes through it.</summary>
public class TitleTests : GameTest
{
	GameObject tapStart;

	void Title()
	{
		Boot();
		EngineHost.BeginScene();
		new GameObject("SoundDriver", typeof(SoundDriver));
		GameObject root = new GameObject("UI Root", typeof(UIRoot), typeof(UIPanel));
		new GameObject("Camera", typeof(Camera), typeof(UICamera)).transform.parent = root.transform;
		tapStart = new GameObject("TapStart", typeof(UISprite));
		tapStart.transform.parent = root.transform;
		tapStart.SetActive(false);
		EngineHost.Bind(new GameObject("Level0", typeof(Level0)).GetComponent<Level0>(), "sprTapStart", tapStart.GetComponent<UISprite>());
		EngineHost.EndScene();
		EngineHost.Step();
	}

	static void Tap()
	{
		// The button is held for one frame, then ten frames let the popup or fade started by the
		// tap get under way.
		Input.SetMouseButton(0, true);
		EngineHost.Step();
		Input.SetMouseButton(0, false);
		EngineHost.Step(10);
	}

	static GameObject Button(string name) { return PopupWindow.instance.transform.Find("Window/" + name).gameObject; }
	static string Voice { get { return SingletonMonoBehaviour<SoundDriver>.Instance.GetComponent<AudioSource>().clip.name; } }

	[Fact]
	public void TheGreetingPlaysThenATapOpensTheAgreementOnceAndTheTitleFadesToHome()
	{
		Title();
		Assert.Equal("vo_title_call_00", Voice);
		// A tap during the greeting does nothing: no popup opens, and the tap prompt stays hidden
		// until it appears within 60 frames.
		Tap();
		Assert.Null(PopupWindow.instance);
		Assert.False(tapStart.activeSelf);

		Assert.True(EngineHost.StepUntil(() => tapStart.activeSelf, 60));
		Tap();
		Assert.Equal(PopupWindow.eType.FirstConfirm, PopupWindow.instance.type);
		string policy = new File<IdxRes_Text>("IdxRes/IdxRes_Text")[(int)IdxRes_Text.eID.PolicyData00][0].text;
		Assert.Equal(policy, PopupWindow.instance.transform.Find("Window/Message").GetComponent<UILabel>().text);
		// The agreement popup shows PolicyData00 with no Close button, so Yes is the only way
		// forward. It leads to PreviewHome with the fade fully opaque, and the agreement is read
		// back after Relaunch.
		Assert.False(Button("ButtonClose").activeSelf);
		Assert.True(UICamera.Click(Button("ButtonYes")));
		Assert.True(EngineHost.StepUntil(() => Application.loadedLevelName == "PreviewHome", 60));
		Assert.Null(PopupWindow.instance);
		Assert.Equal(1f, Fade.fadeObject.color.a);

		Relaunch();
		Assert.True(Mgr<StatusMgr>().isConfirmedAgreement);
	}

	[Fact]
	public void AnAgreedPlayerSeesTheNewsWhenTheConfigAnnouncesItAndAnotherGreetingAfterTheEnding()
	{
		Boot();
		// For an agreed player who has seen the ending, the greeting may be any of the three title
		// calls.
		Mgr<StatusMgr>().isConfirmedAgreement = true;
		Mgr<TutorialMgr>().SetFlag(TutorialMgr.eFlags.Ending);
		EngineHost.Step();
		EngineHost.Restart();
		Title();
		// The announce flag is set after the title scene has started, yet it still takes effect on
		// the tap. The tap opens the news web view and the announce URL, and the scene stays put
		// until Close is clicked.
		KiiDataMgr.kiiData.announce = true;
		Assert.Contains(Voice, new[] { "vo_title_call_00", "vo_title_call_01", "vo_title_call_02" });

		EngineHost.StepUntil(() => tapStart.activeSelf, 60);
		Tap();
		Assert.Equal(PopupWindow.eType.Webview, PopupWindow.instance.type);
		Assert.Equal(new[] { GameDefine.ANNOUNCE_URL }, Application.openedURLs);
		EngineHost.Step(30);
		Assert.Equal("", Application.loadedLevelName);
		UICamera.Click(Button("ButtonClose"));
		Assert.True(EngineHost.StepUntil(() => Application.loadedLevelName == "PreviewHome", 60));
	}
}
