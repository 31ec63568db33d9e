/*
 * Drives the Other menu, the device change and the Facebook post on the simulated engine. It
 * builds views by hand and binds their named fields through EngineHost.Bind, then clicks and steps
 * frames while checking popups, stored preferences, manager state and recorded platform calls. The
 * device-change tests share one cloud folder between two device folders. The first device writes
 * its backup through the MobileChange popup, SecondDevice switches GAME_DEVICE_DIR and restarts
 * the engine, and the second device types the first account's credentials. Relaunch shows what
 * survives a restart, and the Facebook tests call SendFacebook directly and read the recorded
 * posts and alerts.
 */
using System;
using System.IO;
using System.Linq;
using KiiCorp.Cloud.Storage;
using Prime31;
using UnityEngine;
using Xunit;

/// <summary>The Other menu (its views, settings, replays and links), the device change through the cloud backup, and the Facebook post.</summary>
public class OtherTests : GameTest
{
	/// <summary>
	/// Resolved through Mgr on every access, so no reference from before a Restart or Relaunch is
	/// held in this class.
	/// </summary>
	StatusMgr Status { get { return Mgr<StatusMgr>(); } }

	/// <summary>A phone after the prologue: registered and logged in; the interface root.</summary>
	static void LoggedInWithRoot()
	{
		// The popups opened afterwards get a UI root that carries both UIRoot and UIPanel.
		LoggedIn();
		new GameObject("UI Root", typeof(UIRoot), typeof(UIPanel));
	}

	/// <summary>What OtherMainView.OnClickMobileChange opens.</summary>
	static PopupWindow MobileChange()
	{
		// Instantiate alone does not fill the popup; InitializeMobileChange must run before any
		// control under Window is looked up.
		PopupWindow popup = PopupWindow.Instantiate(PopupWindow.eType.MobileChange);
		popup.InitializeMobileChange();
		return popup;
	}

	/// <summary>
	/// Every popup control sits under the Window child; if the path is absent, Transform.Find
	/// returns null and the .gameObject access throws, failing the test at the lookup.
	/// </summary>
	static GameObject Find(PopupWindow popup, string path) { return popup.transform.Find("Window/" + path).gameObject; }

	static void Type(PopupWindow popup, string id, string password)
	{
		// Both inputs are filled before the OK click, because the click is what submits them.
		Find(popup, "InputId").GetComponent<UIInput>().value = id;
		Find(popup, "InputPass").GetComponent<UIInput>().value = password;
		UICamera.Click(Find(popup, "ButtonInputOk"));
	}

	/// <summary>Another phone on the same cloud: a new device folder, the app started anew.</summary>
	void SecondDevice()
	{
		// Points the device folder at a sibling named device2, so the second device starts with no
		// local save while the cloud folder stays shared; Restart rebuilds the engine so that it
		// reads the new folder.
		Environment.SetEnvironmentVariable("GAME_DEVICE_DIR", Path.Combine(Path.GetDirectoryName(device), "device2"));
		EngineHost.Restart();
		// Gives the second device its own account and login, which the failure tests expect it to
		// keep.
		LoggedInWithRoot();
	}

	[Fact]
	public void TheBackupGoesToTheCloudAndAnotherDeviceRestoresItAndRestarts()
	{
		// Puts one value in each saved area (luck, dp, a costume, stamina speed level and notice
		// flag, a tutorial flag and a used present code), so the restore checks at the end cover
		// each of them.
		LoggedInWithRoot();
		Status.AddLuck(3, 4);
		Status.AddDp(500);
		Mgr<CostumeMgr>().AcquireCostume(1);
		Mgr<StaminaMgr>().StaminaSpeedLvUp();
		Mgr<StaminaMgr>().isEnableStaminaNotice = false;
		Mgr<TutorialMgr>().SetFlag(TutorialMgr.eFlags.HomeFirst);
		Mgr<PresentCodeMgr>().Use(Mgr<PresentCodeMgr>().GetCodeIdx("SPRING2024"));
		// The credentials are read from preferences before the backup, because the popup must
		// display exactly these values.
		string id = PlayerPrefs.GetString("Kii_UserName"), password = PlayerPrefs.GetString("Kii_Password");

		PopupWindow popup = MobileChange();
		// The after-save panel starts hidden; ButtonOutput writes the backup and swaps itself for
		// that panel.
		Assert.False(Find(popup, "AfterSave").activeSelf);
		UICamera.Click(Find(popup, "ButtonOutput"));
		// The backup lands as BackupData.json in the UserData bucket, inside the current user's
		// folder of the local cloud directory.
		Assert.True(File.Exists(Path.Combine(cloud, "users", KiiUser.CurrentUser.ID, "buckets", "UserData", "objects", "BackupData.json")));
		Assert.Equal(id, Find(popup, "InheritingId").GetComponent<UILabel>().text);
		Assert.Equal(password, Find(popup, "InheritingPass").GetComponent<UILabel>().text);
		Assert.True(Find(popup, "AfterSave").activeSelf && !Find(popup, "ButtonOutput").activeSelf);
		// The mail button shows a single message that contains both the id and the password.
		UICamera.Click(Find(popup, "ButtonMail"));
		Assert.Contains(id, EtceteraAndroid.shown.Single());
		Assert.Contains(password, EtceteraAndroid.shown.Single());

		SecondDevice();
		// Correct credentials on the second device replace the open popup with a completion popup,
		// recognised by its title sprite.
		Type(MobileChange(), id, password);
		PopupWindow done = PopupWindow.instance;
		Assert.Equal("Window00_Text16", Find(done, "Title").GetComponent<UISprite>().spriteName);
		UICamera.Click(Find(done, "ButtonYes"));
		// ButtonYes restarts the game by loading Level0, which must happen within 30 frames.
		Assert.True(EngineHost.StepUntil(() => Application.loadedLevelName == "Level0", 30));

		// After Relaunch the second device is signed in as the first account and holds every value
		// set above; the 12 luck is the 3 + 4 added above plus the present code's luck.
		Relaunch();
		Assert.Equal(id, PlayerPrefs.GetString("Kii_UserName"));
		Assert.Equal(12, Status.luckNum);
		Assert.Equal(500, Status.dpNum);
		Assert.Equal(2, Mgr<CostumeMgr>().costumeNum);
		Assert.Equal(1, Mgr<StaminaMgr>().staminaSpeedLv);
		Assert.False(Mgr<StaminaMgr>().isEnableStaminaNotice);
		Assert.True(Mgr<TutorialMgr>().IsFinished(TutorialMgr.eFlags.HomeFirst));
		Assert.True(Mgr<PresentCodeMgr>().IsUsed(Mgr<PresentCodeMgr>().GetCodeIdx("SPRING2024")));
		// A pause and resume round trip must leave the restored luck at 12.
		EngineHost.Pause(true);
		EngineHost.Pause(false);
		Assert.Equal(12, Status.luckNum);
	}

	[Fact]
	public void AWrongPasswordLogsBackIntoTheDevicesOwnAccountAndChangesNothing()
	{
		LoggedInWithRoot();
		string first = PlayerPrefs.GetString("Kii_UserName");
		// The first device stores a backup holding 9 free luck before the switch.
		Status.AddLuck(0, 9);
		UICamera.Click(Find(MobileChange(), "ButtonOutput"));

		SecondDevice();
		// own is the second device's fresh account; a wrong password must leave it signed in.
		string own = KiiUser.CurrentUser.ID;
		PopupWindow popup = MobileChange();
		Type(popup, first, "wrong");
		Assert.Equal(own, KiiUser.CurrentUser.ID);
		// No popup replaces the device-change one, and that popup stays open for another try.
		Assert.Same(popup, PopupWindow.instance);
		Assert.True(popup.gameObject.activeSelf);
		// Even after 30 frames no level has loaded, and the stored user name and luck are still
		// the second device's own.
		EngineHost.Step(30);
		Assert.Equal("", Application.loadedLevelName);
		Assert.NotEqual(first, PlayerPrefs.GetString("Kii_UserName"));
		Assert.Equal(0, Status.luckNum);

		// Ten frames after Close, no popup remains.
		UICamera.Click(Find(popup, "ButtonClose"));
		EngineHost.Step(10);
		Assert.Null(PopupWindow.instance);
	}

	[Fact]
	public void AnAccountWithNoBackupIsToldAndTheDeviceKeepsItsOwnAccount()
	{
		// The first account never writes a backup, so its correct credentials still fail to
		// restore anything.
		LoggedInWithRoot();
		string first = PlayerPrefs.GetString("Kii_UserName"), password = PlayerPrefs.GetString("Kii_Password");
		SecondDevice();
		string own = KiiUser.CurrentUser.ID, ownName = PlayerPrefs.GetString("Kii_UserName");
		PopupWindow popup = MobileChange();
		Type(popup, first, password);
		Assert.Equal(own, KiiUser.CurrentUser.ID);
		// A new message popup opens over the device-change popup, its text starting with the fixed
		// failure message, while the device-change popup stays active underneath.
		Assert.NotSame(popup, PopupWindow.instance);
		Assert.StartsWith("バックアップデータを取得できませんでした。", Message(PopupWindow.instance));
		Assert.Equal(ownName, PlayerPrefs.GetString("Kii_UserName"));
		Assert.True(popup.gameObject.activeSelf);
	}

	[Fact]
	public void FacebookSignsInAsksForPublishingAndPostsTheScreenshotWithItsMessage()
	{
		Boot();
		// SendFacebook is attached to a new object instead of being found in a scene.
		SendFacebook facebook = new GameObject("SendFacebook", typeof(SendFacebook)).GetComponent<SendFacebook>();
		// A successful Login sets isFacebookLogin to 1. The first CheckPermissions returns false,
		// yet the session holds publish_actions afterwards, so the second check returns true.
		facebook.Login();
		Assert.Equal(1, SendFacebook.isFacebookLogin);
		Assert.False(facebook.CheckPermissions());
		Assert.Contains("publish_actions", FacebookAndroid.getSessionPermissions());
		Assert.True(facebook.CheckPermissions());

		// PostScoreToWall reads the image from PopupWindow.GetScreenshotPath, so a screenshot is
		// captured first; the post carries those exact bytes and the message.
		Application.CaptureScreenshot("screenshot.png");
		facebook.PostScoreToWall("ハートを全回復！");
		Facebook.Post post = Assert.Single(Facebook.posts);
		Assert.Equal("ハートを全回復！", post.message);
		Assert.Equal(File.ReadAllBytes(PopupWindow.GetScreenshotPath()), post.image);
		// Success shows exactly one alert, with its title, body and close label as recorded.
		Assert.Equal(new[] { "Alert: 投稿しました。 / Facebookへ投稿しました。 [閉じる]" }, EtceteraAndroid.shown);
	}

	[Fact]
	public void FacebookFailsWithoutNetworkPostsNothingWithoutAScreenshotAndKeepsAnOpenSession()
	{
		Boot();
		SendFacebook facebook = new GameObject("SendFacebook", typeof(SendFacebook)).GetComponent<SendFacebook>();
		// The network is off only for the first login; the finally clears the variable even if
		// Login throws, so the later steps run online.
		Environment.SetEnvironmentVariable("GAME_NETWORK", "off");
		try { facebook.Login(); }
		finally { Environment.SetEnvironmentVariable("GAME_NETWORK", null); }
		// A failed login sets isFacebookLogin to 2 and grants no publishing permission.
		Assert.Equal(2, SendFacebook.isFacebookLogin);
		Assert.False(facebook.CheckPermissions());
		// With no screenshot captured, posting sends nothing, shows no alert and logs an error
		// that starts with there is no screenshot.
		facebook.PostScoreToWall("message");
		Assert.Empty(Facebook.posts);
		Assert.Empty(EtceteraAndroid.shown);
		Assert.Contains(Debug.errors, e => e.StartsWith("there is no screenshot"));

		// A second Login while a session is open keeps the same access token.
		facebook.Login();
		string token = FacebookAndroid.getAccessToken();
		facebook.Login();
		Assert.Equal(1, SendFacebook.isFacebookLogin);
		Assert.Equal(token, FacebookAndroid.getAccessToken());
	}

	// The Other screen's views.
	UILabel version;
	/// <summary>
	/// Filled by Menu; xUnit creates a new instance for each test, so these never carry over
	/// between tests.
	/// </summary>
	UISlider voice, se, bgm;
	OtherSettingView setting;
	OtherStoryView story;

	/// <summary>
	/// Boots the engine and then, inside one BeginScene/EndScene pair, builds the sound objects, a
	/// UI root with a camera, and the main view with its agreement, setting and story views. Each
	/// named field the views read is bound along the way, and the setting and story views start
	/// inactive. One frame is stepped before the main view is returned.
	/// </summary>
	OtherMainView Menu()
	{
		Boot();
		EngineHost.BeginScene();
		new GameObject("SoundDriver", typeof(SoundDriver));
		new GameObject("BgmPlayer", typeof(BgmPlayer));
		GameObject root = new GameObject("UI Root", typeof(UIRoot), typeof(UIPanel));
		Child(root, "Camera", typeof(Camera), typeof(UICamera));
		OtherMainView main = Child(root, "Main", typeof(OtherMainView)).GetComponent<OtherMainView>();
		version = Child(main.gameObject, "Version", typeof(UILabel)).GetComponent<UILabel>();
		// Bind sets a field by its name; agreementView, settingView, storyView and mainView on the
		// setting view are assigned directly instead.
		EngineHost.Bind(main, "labelAppVersion", version);
		EngineHost.Bind(main, "scrollBar", Child(main.gameObject, "ScrollBar", typeof(UIScrollBar)).GetComponent<UIScrollBar>());
		main.agreementView = Child(root, "Agreement");
		main.agreementView.SetActive(false);

		setting = main.settingView = Child(root, "Setting", typeof(OtherSettingView)).GetComponent<OtherSettingView>();
		setting.mainView = main;
		// Each slider is bound to uiBar plus its name, so Voice goes to uiBarVoice.
		UISlider Slider(string name)
		{
			UISlider slider = Child(setting.gameObject, name, typeof(UISlider)).GetComponent<UISlider>();
			EngineHost.Bind(setting, "uiBar" + name, slider);
			return slider;
		}
		voice = Slider("Voice"); se = Slider("Se"); bgm = Slider("Bgm");
		foreach (string n in new[] { "StaminaOn", "StaminaOff", "KoukandoOn", "KoukandoOff" }) {
			UIButton b = Child(setting.gameObject, n, typeof(UIButton)).GetComponent<UIButton>();
			// The handler name inserts Notice before the trailing On or Off: StaminaOn gives
			// OnClickStaminaNoticeOn, and KoukandoOff (Off starts at index 8) gives
			// OnClickKoukandoNoticeOff.
			b.onClick.Add(new EventDelegate(setting, "OnClick" + n.Insert(n.EndsWith("Off") ? n.Length - 3 : n.Length - 2, "Notice")));
			EngineHost.Bind(setting, "button" + n, b);
		}
		setting.gameObject.SetActive(false);

		story = main.storyView = Child(root, "Story", typeof(OtherStoryView)).GetComponent<OtherStoryView>();
		EngineHost.Bind(story, "mainView", main);
		EngineHost.Bind(story, "sprTitle", Child(story.gameObject, "Title", typeof(UISprite)).GetComponent<UISprite>());
		EngineHost.Bind(story, "scrollBar", Child(story.gameObject, "ScrollBar", typeof(UIScrollBar)).GetComponent<UIScrollBar>());
		GameObject grid = Child(story.gameObject, "Grid");
		foreach (string n in new[] { "prefabButtonStory", "prefabButtonTutorial" }) {
			GameObject b = Child(grid, n, typeof(UIButton), typeof(UIPlayAnimation));
			// Story and tutorial buttons call OnClickButton when their play animation finishes,
			// not on the click itself.
			b.GetComponent<UIPlayAnimation>().onFinished.Add(new EventDelegate(story, "OnClickButton"));
			EngineHost.Bind(story, n, b.GetComponent<UIButton>());
		}
		story.gameObject.SetActive(false);
		EngineHost.EndScene();
		// One frame lets the new objects run their start-up before the tests use them.
		EngineHost.Step();
		return main;
	}

	/// <summary>
	/// Looks the switch up by name each time, so it reflects the button's current enabled state.
	/// </summary>
	UIButton Switch(string name) { return setting.transform.Find(name).GetComponent<UIButton>(); }

	[Fact]
	public void TheMenuShowsTheVersionAndTheSettingsSetTheVolumesAndNoticesKeptOnOk()
	{
		OtherMainView main = Menu();
		// The label shows Ver. followed by APP_VERSION.
		Assert.Equal("Ver." + GameDefine.APP_VERSION, version.text);
		// Opening the settings hides the main view once a frame has run.
		main.OnClickSetting();
		EngineHost.Step();
		Assert.False(main.gameObject.activeSelf);
		// A new device starts at 0.7 voice and 0.5 for se and bgm. A disabled switch marks the
		// current choice, so StaminaOn starts disabled because notices are on.
		Assert.Equal(new[] { 0.7f, 0.5f, 0.5f }, new[] { voice.value, se.value, bgm.value });
		Assert.False(Switch("StaminaOn").isEnabled);

		// Releasing the voice slider plays row 32 of the menu sound table on the first
		// AudioSource, at the slider value times the sample's volume; for a sample volume of 0.8
		// that would be 0.16.
		voice.value = 0.2f;
		UICamera.Click(voice.gameObject);
		IdxResCS.IdxRes_SoundData sample = new IdxResCS.File<IdxResCS.IdxRes_SoundData>("IdxRes/IdxRes_SoundMenu")[32][0];
		AudioSource voiceSource = Mgr<SoundDriver>().GetComponents<AudioSource>()[0];
		Assert.Equal(sample.audio, voiceSource.clip.name);
		Assert.Equal(0.2f * sample.volume, voiceSource.volume, 5);
		// The se slider sets the second source's volume straight to its value and plays a
		// one-shot.
		se.value = 0.3f;
		UICamera.Click(se.gameObject);
		Assert.Equal(0.3f, Mgr<SoundDriver>().GetComponents<AudioSource>()[1].volume);
		Assert.True(AudioSource.played.Last().oneShot);
		// Moving bgm to 1 changes the player's volume right away with no click, and it reads 0.3.
		bgm.value = 1f;
		Assert.Equal(0.3f, Mgr<BgmPlayer>().audio.volume, 5);
		// Clicking Off swaps which switch is disabled, so On becomes clickable again.
		UICamera.Click(Switch("StaminaOff").gameObject);
		UICamera.Click(Switch("KoukandoOff").gameObject);
		Assert.True(Switch("StaminaOn").isEnabled && !Switch("StaminaOff").isEnabled && Switch("KoukandoOn").isEnabled);

		// OK returns to the main view, and after Relaunch the sound manager and stamina flags
		// still hold the chosen values.
		setting.OnClickOKButton();
		Assert.True(main.gameObject.activeSelf && !setting.gameObject.activeSelf);
		EngineHost.Step();
		Relaunch();
		SoundMgr sound = Mgr<SoundMgr>();
		Assert.Equal(new[] { 0.2f, 0.3f, 1f }, new[] { sound.volumeVoice, sound.volumeSe, sound.volumeBgm });
		Assert.False(Mgr<StaminaMgr>().isEnableStaminaNotice || Mgr<StaminaMgr>().isEnableKoukandoNotice);
	}

	[Fact]
	public void StoriesListTheSeenOnesAndReplayOneThenTheViewComesBack()
	{
		// Adds what a replay touches: an InputMgr, a menu background with its two effect objects,
		// a parent for the girl sprite, and the grid as the object hidden during playback.
		OtherMainView main = Menu();
		GameObject root = main.transform.parent.gameObject;
		EngineHost.BeginScene();
		new GameObject("InputMgr", typeof(InputMgr));
		GameObject bg = Child(Child(root, "BGPanel", typeof(UIPanel)), "BG", typeof(UI2DSprite), typeof(MenuBGObj));
		EngineHost.Bind(bg.GetComponent<MenuBGObj>(), "goNormalEffect", Child(bg, "Normal"));
		EngineHost.Bind(bg.GetComponent<MenuBGObj>(), "goLoveEffect", Child(bg, "Love"));
		EngineHost.EndScene();
		GameObject girlParent = Child(root, "GirlParent"), grid = story.transform.Find("Grid").gameObject;
		EngineHost.Bind(story, "girlSpriteParent", girlParent);
		EngineHost.Bind(story, "hideObjects", new System.Collections.Generic.List<GameObject> { grid });
		EngineHost.Step();
		// Only seen stories are listed, in order: here the prologue and costume 2's story.
		Mgr<TutorialMgr>().SetFlag(TutorialMgr.eFlags.HomePrologue);
		Mgr<TutorialMgr>().SetFlag(TutorialMgr.eFlags.Cos02);

		main.OnClickStory();
		UIButton[] listed = story.GetComponentsInChildren<UIButton>();
		Assert.Equal(new[] { "Button05_OP_Off", "Button05_SSCos02_Off" }, listed.Select(b => b.normalSprite));
		// The second button replays costume 2's story. After 20 frames an event window is up, the
		// grid is hidden, and the girl is shown in costume 2.
		UICamera.Click(listed[1].gameObject);
		EngineHost.Step(20);
		Assert.NotNull(EventWindow.instance);
		Assert.False(grid.activeSelf);
		Assert.Equal(2, girlParent.GetComponentInChildren<GirlSprite>().costumeId);
		// Clicks through the event one frame at a time until its window closes, with a cap of 6000
		// frames so a window that never closes ends the loop.
		for (int i = 0; i < 6000 && EventWindow.instance != null; i++) {
			EngineHost.Step();
			if (EventWindow.instance != null) UICamera.Click(EventWindow.instance.gameObject);
		}
		Assert.Null(EventWindow.instance);
		Assert.True(grid.activeSelf);
		// Input comes back within 60 frames after the grid reappears.
		Assert.True(EngineHost.StepUntil(() => Mgr<InputMgr>().isEnable, 60));
	}

	[Fact]
	public void TutorialsListTheFinishedOnesAndReopenOneAndTheViewGoesBack()
	{
		OtherMainView main = Menu();
		// The same story view lists tutorials, with its title switched to the tutorial heading.
		Mgr<TutorialMgr>().SetFlag(TutorialMgr.eFlags.HomeFirst);
		Mgr<TutorialMgr>().SetFlag(TutorialMgr.eFlags.HomeLuck);
		main.OnClickTutorial();
		Assert.Equal("MenuHead_Text07", story.transform.Find("Title").GetComponent<UISprite>().spriteName);
		UIButton[] listed = story.GetComponentsInChildren<UIButton>();
		Assert.Equal(new[] { "Button06_Tutorial1_Off", "Button06_Tutorial8_Off" }, listed.Select(b => b.normalSprite));
		// Finished tutorials HomeFirst and HomeLuck list as Tutorial1 and Tutorial8, each row 100
		// units below the one before.
		Assert.Equal(-100f, listed[1].transform.localPosition.y - listed[0].transform.localPosition.y);

		// Reopening a tutorial shows a Tutorial popup on its first page.
		UICamera.Click(listed[1].gameObject);
		EngineHost.Step(20);
		Assert.Equal(PopupWindow.eType.Tutorial, PopupWindow.instance.type);
		Assert.Equal("Tutorial8-1", PopupWindow.instance.transform.Find("Window/Sprite").GetComponent<UI2DSprite>().sprite2D.name);
		// Back returns from the list to the main view.
		story.OnClickBackButton();
		Assert.True(main.gameObject.activeSelf && !story.gameObject.activeSelf);
	}

	[Fact]
	public void TheMenuOpensTheAgreementTextsPagesMailReviewAndDeviceChange()
	{
		OtherMainView main = Menu();
		// The agreement view and the main view are shown one at a time.
		main.OnClickAgreement();
		Assert.True(main.agreementView.activeSelf && !main.gameObject.activeSelf);
		main.OnClickBackToMainView();
		Assert.True(main.gameObject.activeSelf && !main.agreementView.activeSelf);

		// Terms and the second policy open message popups holding the matching text-table entries.
		main.OnClickTermsOfService();
		Assert.Equal(Text(IdxResCS.IdxRes_Text.eID.PolicyData00), Message(PopupWindow.instance));
		main.OnClickShikin();
		Assert.Equal(Text(IdxResCS.IdxRes_Text.eID.PolicyData01), Message(PopupWindow.instance));
		main.OnClickNews();
		Assert.Equal(PopupWindow.eType.Webview, PopupWindow.instance.type);
		// The device-change popup opens ready to save, with ButtonOutput showing.
		main.OnClickMobileChange();
		Assert.True(Find(PopupWindow.instance, "ButtonOutput").activeSelf);
		// Each link call appends its address to Application.openedURLs in call order, starting
		// with the announcement address from OnClickNews; the popup-opening calls add none.
		main.OnClickTokushouhou();
		main.OnClickPersonalInfo();
		main.OnClickWebsite();
		main.OnClickJupiterAppIcon00();
		main.OnClickJupiterAppIcon01();
		Assert.Equal(new[] { GameDefine.ANNOUNCE_URL, GameDefine.TOKUSHOUHOU_URL, GameDefine.PERSONAL_INFO_URL, "http://www.game.example/official/",
			"https://play.google.com/store/apps/details?id=com.example.wana", "https://play.google.com/store/apps/details?id=com.example.smapic" }, Application.openedURLs);
		// Exactly two of the recorded Android calls contain trackEvent.
		Assert.Equal(2, AndroidJavaObject.calls.Count(c => c.Contains("trackEvent")));

		// Contact builds a support mail that includes the stored user name and the device model
		// and OS, and review shows the review page, in that order.
		PlayerPrefs.SetString("Kii_UserName", "user-1");
		main.OnClickContact();
		main.OnClickReview();
		Assert.StartsWith("Email to android-user-support@support.example", EtceteraAndroid.shown[0]);
		Assert.Contains("user-1", EtceteraAndroid.shown[0]);
		Assert.Contains(SystemInfo.deviceModel + ", " + SystemInfo.operatingSystem, EtceteraAndroid.shown[0]);
		Assert.Equal("Review page", EtceteraAndroid.shown[1]);
	}

	/// <summary>
	/// Reads the Message label under the popup's Window.
	/// </summary>
	static string Message(PopupWindow popup) { return Find(popup, "Message").GetComponent<UILabel>().text; }
	/// <summary>
	/// The first item of the given id's row in the text table, which is the string a policy popup
	/// must show.
	/// </summary>
	static string Text(IdxResCS.IdxRes_Text.eID id) { return new IdxResCS.File<IdxResCS.IdxRes_Text>("IdxRes/IdxRes_Text")[(int)id][0].text; }
}
