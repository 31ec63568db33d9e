/*
 * Covers tutorials, navigation and small display parts on a booted engine. The constructor adds a
 * UI root, its camera and an InputMgr, and runs again for each test. Tests build what a component
 * needs with Child, under the root by default, bind named fields with EngineHost.Bind, click with
 * UICamera.Click and advance frames with EngineHost.Step. They then check sprite names, active
 * flags, loaded level names and manager state. Tests that need a later scene call
 * EngineHost.Restart and boot again.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Tutorials and moving between screens, on the boot objects and an interface root.</summary>
public class ScreenTests : GameTest
{
	/// <summary>
	/// Created in the constructor and used as the default parent and event camera.
	/// </summary>
	readonly GameObject root;
	readonly UICamera uiCamera;

	public ScreenTests()
	{
		Boot();
		EngineHost.BeginScene();
		root = new GameObject("UI Root", typeof(UIRoot), typeof(UIPanel));
		uiCamera = new GameObject("Camera", typeof(Camera), typeof(UICamera)).GetComponent<UICamera>();
		uiCamera.transform.parent = root.transform;
		new GameObject("InputMgr", typeof(InputMgr));
		EngineHost.EndScene();
		EngineHost.Step();
	}

	/// <summary>
	/// The name comes before the parent here, and a null parent places the object under the root.
	/// </summary>
	GameObject Child(string name, GameObject parent, params Type[] types)
	{
		GameObject go = new GameObject(name, types);
		go.transform.parent = (parent ?? root).transform;
		return go;
	}

	/// <summary>
	/// Builds a NumberSprites whose child digit sprites sit 20 units apart on x and binds them as
	/// its sprites array; three digits sit at x 0, 20 and 40.
	/// </summary>
	NumberSprites Number(string name, GameObject parent, int digits)
	{
		GameObject go = Child(name, parent, typeof(NumberSprites));
		UISprite[] sprites = new UISprite[digits];
		for (int i = 0; i < digits; i++) {
			sprites[i] = Child("Digit" + i, go, typeof(UISprite)).GetComponent<UISprite>();
			sprites[i].transform.localPosition = new Vector3(20 * i, 0, 0);
		}
		return EngineHost.Bind(go.GetComponent<NumberSprites>(), "sprites", sprites);
	}

	static string Sprite(PopupWindow popup, string path) { return popup.transform.Find("Window/" + path).GetComponent<UISprite>().spriteName; }
	static UIButton Button(PopupWindow popup, string path) { return popup.transform.Find("Window/" + path).GetComponent<UIButton>(); }

	[Fact]
	public void ATutorialShowsItsPagesAndAnUnfinishedOneClosesOnlyFromTheLastPage()
	{
		// HomeFirst opens on page 1 of 3, and the left arrow is disabled on the first page.
		PopupWindow popup = PopupWindow.Instantiate(PopupWindow.eType.Tutorial);
		popup.InitializeTutorial(TutorialMgr.eFlags.HomeFirst);
		UI2DSprite page = popup.transform.Find("Window/Sprite").GetComponent<UI2DSprite>();
		Assert.Equal("Tutorial1-1", page.sprite2D.name);
		Assert.Equal("Num00_01", Sprite(popup, "Page/Now"));
		Assert.Equal("Num00_03", Sprite(popup, "Page/Max"));
		Assert.False(Button(popup, "Page/ButtonLeft").isEnabled);

		// Close does nothing on the first page of an unfinished tutorial: the popup is still there
		// after 30 frames.
		UICamera.Click(Button(popup, "ButtonClose").gameObject);
		EngineHost.Step(30);
		Assert.Same(popup, PopupWindow.instance);

		// Two right clicks reach the last page and disable the right arrow. After going back to
		// page 2, close stays enabled.
		UICamera.Click(Button(popup, "Page/ButtonRight").gameObject);
		UICamera.Click(Button(popup, "Page/ButtonRight").gameObject);
		Assert.Equal("Tutorial1-3", page.sprite2D.name);
		Assert.Equal("Num00_03", Sprite(popup, "Page/Now"));
		Assert.False(Button(popup, "Page/ButtonRight").isEnabled);
		UICamera.Click(Button(popup, "Page/ButtonLeft").gameObject);
		Assert.Equal("Tutorial1-2", page.sprite2D.name);
		Assert.True(Button(popup, "ButtonClose").isEnabled);

		// Closing destroys the popup, which Unity's bool test on a destroyed object reports as
		// false, and the finished flag survives a relaunch.
		UICamera.Click(Button(popup, "ButtonClose").gameObject);
		EngineHost.Step(30);
		Assert.Null(PopupWindow.instance);
		Assert.False(popup);
		Relaunch();
		Assert.True(Mgr<TutorialMgr>().IsFinished(TutorialMgr.eFlags.HomeFirst));

		// A finished tutorial may be closed from any page.
		PopupWindow again = PopupWindow.Instantiate(PopupWindow.eType.Tutorial, root.GetComponent<UIPanel>());
		// This instance uses the overload that takes the root panel; once finished, close is
		// enabled from the first page.
		again.InitializeTutorial(TutorialMgr.eFlags.HomeFirst);
		Assert.True(Button(again, "ButtonClose").isEnabled);
	}

	[Fact]
	public void ClosingTheLuckTutorialGrantsLuckThroughAGotLuckPopupThatCarriesTheCloseCallback()
	{
		// A status display with three-digit luck and dp numbers lets the granted luck be read back
		// as digit sprites.
		GameObject status = Child("Status", null, typeof(HomeStatusDisp));
		EngineHost.Bind(status.GetComponent<HomeStatusDisp>(), "numberLuck", Number("Luck", status, 3));
		EngineHost.Bind(status.GetComponent<HomeStatusDisp>(), "numberDp", Number("Dp", status, 3));
		EngineHost.Step();

		bool closed = false;
		// HomeLuck is closed after one right click, and the close callback is set after
		// InitializeTutorial.
		PopupWindow popup = PopupWindow.Instantiate(PopupWindow.eType.Tutorial);
		popup.InitializeTutorial(TutorialMgr.eFlags.HomeLuck);
		popup.onFinishedClose = () => closed = true;
		UICamera.Click(Button(popup, "Page/ButtonRight").gameObject);
		UICamera.Click(Button(popup, "ButtonClose").gameObject);
		EngineHost.Step(30);

		// Closing opens a GotLuck popup, grants TUTORIAL_CLEAR_REWARD_LUCK (shown as the digits 0,
		// 5, 0) and marks the tutorial finished, but the callback has not run yet.
		PopupWindow got = PopupWindow.instance;
		Assert.Equal(PopupWindow.eType.GotLuck, got.type);
		Assert.Contains("50", got.transform.Find("Window/Message").GetComponent<UILabel>().text);
		Assert.Equal(TutorialMgr.TUTORIAL_CLEAR_REWARD_LUCK, Mgr<StatusMgr>().luckNum);
		Assert.Equal(new[] { "Num00_00", "Num00_05", "Num00_00" }, status.transform.Find("Luck").GetComponentsInChildren<UISprite>().Select(s => s.spriteName));
		Assert.True(Mgr<TutorialMgr>().IsFinished(TutorialMgr.eFlags.HomeLuck));
		Assert.False(closed);
		// The callback runs only when the GotLuck popup closes, so it was handed on to that popup.
		UICamera.Click(Button(got, "ButtonClose").gameObject);
		EngineHost.Step(30);
		Assert.True(closed);
		Assert.Null(PopupWindow.instance);
	}

	[Fact]
	public void AnArrowPointsAtAButtonAndIsRemoved()
	{
		GameObject button = Child("Button", null, typeof(UIButton));
		// The arrow is parented to the button, flipped vertically, and its tween heads for −10 on
		// y; after five frames it has left 10.
		TutorialArrowObj arrow = TutorialArrowObj.Instantiate(button, 10f, true);
		Assert.Same(arrow, TutorialArrowObj.instance);
		Assert.Same(button.transform, arrow.transform.parent);
		Assert.Equal(UIBasicSprite.Flip.Vertically, arrow.GetComponent<UISprite>().flip);
		TweenPosition tween = arrow.GetComponent<TweenPosition>();
		Assert.Equal(-10f, tween.to.y);
		EngineHost.Step(5);
		Assert.NotEqual(10f, arrow.transform.localPosition.y);

		// Destroy clears the instance and, after a frame, removes the arrow from the button.
		arrow.Destroy();
		EngineHost.Step();
		Assert.Null(TutorialArrowObj.instance);
		Assert.Equal(0, button.transform.childCount);
	}

	/// <summary>
	/// The buttons are built in Home, Costume, Shop, Other order to match the eButtonId indices.
	/// Each has an Art/Icon sprite and an onClick naming OnClick plus the name plus Button on the
	/// footer.
	/// </summary>
	FooterMgr Footer()
	{
		EngineHost.BeginScene();
		GameObject bar = Child("Footer", null, typeof(FooterMgr));
		FooterMgr footer = bar.GetComponent<FooterMgr>();
		string[] names = { "Home", "Costume", "Shop", "Other" };
		footer.uiButtons = names.Select(n => {
			UIButton b = Child(n, bar, typeof(UIButton)).GetComponent<UIButton>();
			Child("Icon", Child("Art", b.gameObject), typeof(UISprite));
			b.onClick.Add(new EventDelegate { target = footer, methodName = "On" + "Click" + n + "Button" });
			return b;
		}).ToArray();
		EngineHost.EndScene();
		EngineHost.Step();
		return footer;
	}

	[Fact]
	public void TheFooterLocksScreensUntilTheirTutorialAndAClickFadesToTheScene()
	{
		FooterMgr footer = Footer();
		UIButton costume = footer.uiButtons[(int)FooterMgr.eButtonId.Costume];
		// On a new device Home, Costume and Shop are locked, a locked icon takes the disabled
		// colour, and a click loads nothing.
		Assert.False(footer.uiButtons[(int)FooterMgr.eButtonId.Home].isEnabled);
		Assert.False(costume.isEnabled);
		Assert.False(footer.uiButtons[(int)FooterMgr.eButtonId.Shop].isEnabled);
		Assert.Equal(costume.disabledColor, costume.GetComponentInChildren<UISprite>().color);
		UICamera.Click(costume.gameObject);
		EngineHost.Step(10);
		Assert.Equal("", Application.loadedLevelName);

		// After HomeToCostume, SetActive unlocks Costume and turns its icon white.
		Mgr<TutorialMgr>().SetFlag(TutorialMgr.eFlags.HomeToCostume);
		footer.SetActive(FooterMgr.eButtonId.Costume);
		Assert.Equal(Color.white, costume.GetComponentInChildren<UISprite>().color);
		UICamera.Click(costume.gameObject);
		Assert.Equal(FooterMgr.eButtonId.Costume, footer.selectedId);
		Assert.False(costume.isEnabled);
		// The click selects Costume, disables it, and narrows the event mask to layer 0 alone
		// (mask value 1). The scene then loads after more than 3 frames and within 3 more.
		Assert.Equal(1, uiCamera.eventReceiverMask.value);
		EngineHost.Step(3);
		Assert.Equal("", Application.loadedLevelName);
		Assert.True(EngineHost.StepUntil(() => Application.loadedLevelName == "PreviewCostume", 3));

		// The next scene's footer: Costume is open now, Shop still waits for HomeLuck.
		EngineHost.Restart();
		// Booting again after Restart reads the saved flags, so only Costume is open in the new
		// footer.
		Boot();
		footer = Footer();
		Assert.True(footer.uiButtons[(int)FooterMgr.eButtonId.Costume].isEnabled);
		Assert.False(footer.uiButtons[(int)FooterMgr.eButtonId.Shop].isEnabled);
	}

	[Fact]
	public void InputLocksToLayerZeroAndComesBack()
	{
		// The button sits on the PopupWindow layer, so it is outside layer 0.
		GameObject popupButton = Child("PopupButton", null, typeof(UIButton));
		popupButton.layer = LayerMask.NameToLayer("PopupWindow");
		InputMgr input = Mgr<InputMgr>();
		// While disabled, only layer 0 takes clicks: the popup-layer button ignores the click and
		// the default-layer one takes it.
		input.SetEnable(false);
		Assert.False(input.isEnable);
		Assert.False(UICamera.Click(popupButton));
		Assert.True(UICamera.Click(Child("Plain", null, typeof(UIButton))));
		input.SetEnable(true);
		// Enabling restores mask −1, which is every layer.
		Assert.Equal(-1, uiCamera.eventReceiverMask.value);
		Assert.True(UICamera.Click(popupButton));
	}

	[Fact]
	public void TheBackgroundFollowsTheHourAndTheFever()
	{
		EngineHost.BeginScene();
		GameObject panel = Child("Panel", null, typeof(UIPanel));
		GameObject bg = Child("BG", panel, typeof(UI2DSprite), typeof(MenuBGObj));
		MenuBGObj menu = bg.GetComponent<MenuBGObj>();
		GameObject normal = Child("Normal", bg), love = Child("Love", bg);
		EngineHost.Bind(menu, "goNormalEffect", normal);
		EngineHost.Bind(menu, "goLoveEffect", love);
		EngineHost.EndScene();
		// The hour is read before the frame that picks the sprite.
		int hour = DateTime.Now.Hour;
		EngineHost.Step();

		// Hours 0–4 and 19–23 give BG00_2, 5–8 BG00_3, 9–15 BG00_0 and 16–18 BG00_1; at 10 o'clock
		// the sprite is BG00_0.
		string expected = hour < 5 || hour >= 19 ? "BG00_2" : hour < 9 ? "BG00_3" : hour < 16 ? "BG00_0" : "BG00_1";
		Assert.Equal(expected, menu.sprBG.sprite2D.name);
		// Outside fever the normal effect shows. Fever mode followed by InitializeEffect swaps it
		// for the love effect.
		Assert.False(menu.isChangeByTime);
		Assert.True(normal.activeSelf && !love.activeSelf);
		Mgr<StaminaMgr>().isFeverMode = true;
		menu.InitializeEffect();
		Assert.True(love.activeSelf && !normal.activeSelf);
	}

	[Fact]
	public void NumbersShowAsDigitSpritesAndGrowTheRow()
	{
		NumberSprites number = Number("Number", null, 3);
		// 42 in three digits is padded with a leading zero, giving 0, 4, 2.
		number.num = 42;
		Assert.Equal(new[] { "Num00_00", "Num00_04", "Num00_02" }, number.GetComponentsInChildren<UISprite>().Select(s => s.spriteName));
		// 12345 needs five digits, so the row grows to five sprites 20 apart, the fifth at x 80.
		number.num = 12345;
		UISprite[] sprites = number.GetComponentsInChildren<UISprite>();
		Assert.Equal("12345", string.Concat(sprites.Select(s => s.spriteName.Last())));
		Assert.Equal(80f, sprites[4].transform.localPosition.x);
		// A negative number blanks every sprite.
		number.num = -1;
		Assert.All(sprites, s => Assert.Equal("", s.spriteName));

		// Unpadded, a post sprite sits one step past the last shown digit, however often the number changes.
		UISprite post = Child("Post", number.gameObject, typeof(UISprite)).GetComponent<UISprite>();
		post.transform.localPosition = new Vector3(100, 0, 0);
		// With isDispZero false, 42 shows two digits at x 0 and 20, so the post sprite sits at 40;
		// setting 7 first shows the position does not build up across changes.
		EngineHost.Bind(EngineHost.Bind(number, "postSprite", post), "isDispZero", false);
		number.num = 7;
		number.num = 42;
		Assert.Equal(40f, post.transform.localPosition.x);
	}

	[Fact]
	public void TouchParticlesFollowTheFingerWhileItIsDown()
	{
		EngineHost.BeginScene();
		GameObject cam = Child("TouchCamera", null, typeof(Camera), typeof(GlobalTouchEffect));
		ParticleSystem tap = Child("Tap", cam, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		ParticleSystem drag = Child("Drag", cam, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		GlobalTouchEffect effect = cam.GetComponent<GlobalTouchEffect>();
		EngineHost.Bind(effect, "root", Child("Root", null).transform);
		EngineHost.Bind(effect, "particleTap", tap);
		EngineHost.Bind(effect, "particleDrag", drag);
		EngineHost.EndScene();

		// A touch that begins at (400, 700) starts both particle systems with drag emitting, and
		// moves Root to that point in world space.
		Vector2 finger = new Vector2(400, 700);
		Input.SetTouches(new Touch { position = finger, phase = TouchPhase.Began });
		EngineHost.Step();
		Assert.True(tap.isPlaying && drag.isPlaying && drag.enableEmission);
		Assert.Equal(cam.GetComponent<Camera>().ScreenToWorldPoint(finger), GameObject.Find("Root").transform.position);

		// With no touches left, drag emission stops.
		Input.SetTouches();
		EngineHost.Step();
		Assert.False(drag.enableEmission);
	}

	[Fact]
	public void TheLoadingDisplayShowsWhileTheSequenceLoadsAndEnds()
	{
		// Seq_Load_Main runs with an Indicator child and PreviewHome as the next sequence; the
		// first frame leaves the indicator hidden.
		GameObject seq = new GameObject("Seq_Load", typeof(Seq_Load_Main));
		GameObject indicator = new GameObject("Indicator");
		indicator.transform.parent = seq.transform;
		Loading.nextSeq = new Seq("PreviewHome");
		EngineHost.Step();
		Assert.False(indicator.activeSelf);
		// On the second frame loading shows, the sequence is reparented under a Loading object,
		// and PreviewHome is loaded additively.
		EngineHost.Step();
		Assert.True(Seq_Load_Main.DispLoading());
		Assert.True(indicator.activeInHierarchy);
		Assert.Same(GameObject.Find("Loading").transform, seq.transform.parent);
		Assert.Equal(new[] { "PreviewHome" }, Application.additiveLevels);
		// The third frame ends the display and destroys the sequence object.
		EngineHost.Step();
		Assert.False(Seq_Load_Main.DispLoading());
		Assert.False(seq);

		// Manual display stays until the game ends it.
		GameObject seq2 = new GameObject("Seq_Load", typeof(Seq_Load_Main));
		// In manual display mode loading is still showing after five frames, and only
		// EndDisplayLoading ends it and destroys the object.
		Loading.nextSeq = new Seq("PreviewShop") { displayMode = Seq.eDisplayMode.ManualDisplay };
		EngineHost.Step(5);
		Assert.True(Seq_Load_Main.DispLoading());
		Seq_Load_Main.EndDisplayLoading();
		Assert.False(seq2);
	}

	[Fact]
	public void FadesRunOverTheirTimeAndCallBackOnce()
	{
		// The callback counter shows that each fade calls back exactly once.
		FadeObject_Color fade = Fade.fadeObject;
		Renderer sprite = fade.m_fadeSprite.GetComponent<Renderer>();
		int called = 0;
		fade.fadeSeconds = 0.5f;
		fade.StartFadeOut(() => called++);
		Assert.True(fade.m_fadeSprite.activeSelf);
		// At 0.5 seconds, eight frames leave the alpha partway, and ten more complete the fade out
		// at alpha 1 with one callback.
		EngineHost.Step(8);
		Assert.InRange(sprite.material.color.a, 0.3f, 0.7f);
		EngineHost.Step(10);
		Assert.True(fade.isEndFadeOut);
		Assert.Equal(1f, sprite.material.color.a);
		Assert.Equal(1, called);
		// Hide does not call the callback again.
		fade.Hide();
		Assert.Equal(1, called);

		// With fadeSeconds 0 the fade in ends within the call: alpha 0, sprite hidden, fadeSeconds
		// back to defaultFadeSeconds, and the second callback made.
		fade.fadeSeconds = 0f;
		fade.StartFadeIn(() => called++);
		Assert.True(fade.isEndFadeIn);
		Assert.Equal(0f, sprite.material.color.a);
		Assert.False(fade.m_fadeSprite.activeSelf);
		Assert.Equal(fade.defaultFadeSeconds, fade.fadeSeconds);
		Assert.Equal(2, called);
	}
}
