/*
 * Tests the home screen on top of the boot setup. Each test first sets the save state through
 * Played or Boot and manager calls, then calls Home, which builds the scene's object tree, binds
 * each serialized field by name through EngineHost.Bind, closes the scene and steps one frame. The
 * tests then drive input with Touch, UICamera.Click or Input.SetTouches, and advance time with
 * EngineHost.Step. Step counts frames, so a wait in seconds is divided by EngineHost.FrameTime.
 * Results are read from managers, digit sprite names, sound clips and recording lists such as
 * GameFeatUtility.shown. Save state has to be set before Home, because the scene reads it on its
 * first frame.
 */
using System;
using System.IO;
using System.Linq;
using KiiCorp.Cloud.Storage;
using UnityEngine;
using Xunit;

/// <summary>The home screen (PreviewHome) on the boot objects: hearts, touches, fever, stories, refill and extras.</summary>
public class HomeTests : GameTest
{
	/// <summary>
	/// These hold the objects built by the last Home call; every Home call reassigns all of them,
	/// so they refer to the current scene only.
	/// </summary>
	HomeMainView home;
	HomeGirlObj girl;
	HomeStaminaObj stamina;
	HomeFeverGauge fever;
	FooterMgr footer;
	GameObject root, loveEffect, heartTemplate;
	UIButton review, osusume;
	NumberSprites dpNumber;

	/// <summary>
	/// Fetches the tweener already on the object and disables it, so it does not advance on its own
	/// once the scene runs.
	/// </summary>
	static T Tween<T>(GameObject go) where T : UITweener
	{
		T tween = go.GetComponent<T>();
		tween.enabled = false;
		return tween;
	}

	/// <summary>The objects the home scene holds, as its scene file would; the boot objects came first.</summary>
	void Home()
	{
		// Objects created between BeginScene and EndScene form one scene; the singletons come
		// first because the home objects look them up.
		EngineHost.BeginScene();
		// Creates one object per audio, music, input and tweet singleton, each named after its
		// type.
		foreach (Type t in new[] { typeof(SoundDriver), typeof(BgmPlayer), typeof(InputMgr), typeof(SendTwitter) }) new GameObject(t.Name, t);
		GameObject fx = new GameObject("SSEffectMgr", typeof(SSEffectMgr));
		// Builds one effect part per distinct eEffectId value, named after that value; Distinct
		// keeps a single entry where two enum names share a number.
		fx.GetComponent<SSEffectMgr>().ssEffects = Enum.GetValues(typeof(SSEffectMgr.eEffectId)).Cast<int>().Distinct()
			.Select(n => Child(fx, ((SSEffectMgr.eEffectId)n).ToString(), typeof(Script_SpriteStudio_PartsRoot)).GetComponent<Script_SpriteStudio_PartsRoot>()).ToArray();

		root = new GameObject("UI Root", typeof(UIRoot), typeof(UIPanel));
		Camera camera = Child(root, "Camera", typeof(Camera), typeof(UICamera)).GetComponent<Camera>();
		// Integer division, so a 1136-pixel screen gives a size of 568, which makes one world unit
		// one pixel tall.
		camera.orthographicSize = Screen.height / 2;
		GameObject bg = Child(Child(root, "BGPanel", typeof(UIPanel)), "BG", typeof(UI2DSprite), typeof(MenuBGObj));
		EngineHost.Bind(bg.GetComponent<MenuBGObj>(), "goNormalEffect", Child(bg, "Normal"));
		// The love effect object is kept so the fever test can see it switch on and off.
		EngineHost.Bind(bg.GetComponent<MenuBGObj>(), "goLoveEffect", loveEffect = Child(bg, "Love"));

		home = Child(root, "Home", typeof(HomeMainView)).GetComponent<HomeMainView>();
		GameObject bar = Child(root, "Footer", typeof(FooterMgr));
		footer = bar.GetComponent<FooterMgr>();
		// Creates the footer buttons in the order Home, Costume, Shop, Other, each wired to
		// OnClick<Name>Button. The tutorial test indexes this array by FooterMgr.eButtonId, so the
		// order has to match that enum.
		footer.uiButtons = new[] { "Home", "Costume", "Shop", "Other" }.Select(n => {
			UIButton b = Button(bar, n, footer, "OnClick" + n + "Button");
			Child(Child(b.gameObject, "Art"), "Icon", typeof(UISprite));
			return b;
		}).ToArray();
		GameObject status = Child(root, "Status", typeof(HomeStatusDisp));
		// Luck and DP show as three digit sprites each; tests read the last character of each
		// sprite name, so a luck of 12 reads "012".
		EngineHost.Bind(status.GetComponent<HomeStatusDisp>(), "numberLuck", Number(status, "Luck", 3));
		EngineHost.Bind(status.GetComponent<HomeStatusDisp>(), "numberDp", dpNumber = Number(status, "Dp", 3));

		girl = Child(root, "Girl", typeof(HomeGirlObj)).GetComponent<HomeGirlObj>();
		Child(girl.gameObject, "GirlRoot");
		GameObject hearts = Child(root, "Hearts", typeof(UIPanel), typeof(HomeDokidokiHeartList));
		// The heart template nests Heart, Wrapper, Scale and Body, each tween disabled. It is
		// deactivated below so it only serves as the prefab the heart list clones.
		heartTemplate = Child(hearts, "Heart", typeof(HomeDokidokiHeartObj), typeof(TweenPosition));
		Tween<TweenPosition>(heartTemplate);
		GameObject wrapper = Child(heartTemplate, "Wrapper", typeof(TweenPosition));
		Tween<TweenPosition>(wrapper);
		GameObject scale = Child(wrapper, "Scale", typeof(TweenScale));
		Tween<TweenScale>(scale);
		HomeDokidokiHeartObj heart = heartTemplate.GetComponent<HomeDokidokiHeartObj>();
		EngineHost.Bind(heart, "body", Child(scale, "Body", typeof(MeshRenderer)).GetComponent<Renderer>());
		EngineHost.Bind(heart, "particleNormal", Child(heartTemplate, "Normal", typeof(ParticleSystem)).GetComponent<ParticleSystem>());
		EngineHost.Bind(heart, "particleMoveTrail", Child(heartTemplate, "Trail", typeof(ParticleSystem)).GetComponent<ParticleSystem>());
		heartTemplate.SetActive(false);
		HomeDokidokiHeartList list = hearts.GetComponent<HomeDokidokiHeartList>();
		EngineHost.Bind(list, "girlObj", girl);
		EngineHost.Bind(list, "prefabDokidokiHeart", heartTemplate);
		EngineHost.Bind(list, "moveTarget", Child(root, "MoveTarget").transform);
		EngineHost.Bind(list, "particleMoveFinish", Child(root, "MoveFinish", typeof(ParticleSystem)).GetComponent<ParticleSystem>());

		// The DP popup that appears on a tap has three digit sprites spaced 20 units apart, a plus
		// sign sprite and an animator.
		GameObject plus = Child(root, "DpPlus", typeof(HomeDpPlusOnTapObj), typeof(NumberSprites), typeof(Animator));
		GameObject digits = Child(plus, "Digits");
		EngineHost.Bind(plus.GetComponent<NumberSprites>(), "sprites", new[] { 0, 1, 2 }.Select(i => {
			UISprite s = Child(digits, "Digit" + i, typeof(UISprite)).GetComponent<UISprite>();
			s.transform.localPosition = new Vector3(20 * i, 0, 0);
			return s;
		}).ToArray());
		EngineHost.Bind(plus.GetComponent<HomeDpPlusOnTapObj>(), "sprPlus", Child(plus, "Plus", typeof(UISprite)).GetComponent<UISprite>());
		EngineHost.Bind(plus.GetComponent<HomeDpPlusOnTapObj>(), "anim", plus.GetComponent<Animator>());

		stamina = Child(root, "Stamina", typeof(HomeStaminaObj)).GetComponent<HomeStaminaObj>();
		Tween<TweenPosition>(Child(stamina.gameObject, "Slide", typeof(TweenPosition)));
		EngineHost.Bind(stamina, "uiBar", Child(stamina.gameObject, "Bar", typeof(UIProgressBar)).GetComponent<UIProgressBar>());
		EngineHost.Bind(stamina, "numberHour", Number(stamina.gameObject, "Hour", 2));
		EngineHost.Bind(stamina, "numberMinutes", Number(stamina.gameObject, "Minutes", 2));
		EngineHost.Bind(stamina, "dokidokiHeartList", list);
		// The refill tests click this button through stamina.buttonSupply.
		stamina.buttonSupply = Button(stamina.gameObject, "Supply", stamina, "OnClickSupplyButton");

		fever = Child(root, "Fever", typeof(HomeFeverGauge)).GetComponent<HomeFeverGauge>();
		Tween<TweenPosition>(Child(fever.gameObject, "Slide", typeof(TweenPosition)));
		EngineHost.Bind(fever, "sprGauge", Child(fever.gameObject, "Gauge", typeof(UISprite)).GetComponent<UISprite>());
		EngineHost.Bind(fever, "goFeverText", Child(fever.gameObject, "Text"));

		review = Button(root, "Review", home, "OnClickReview");
		osusume = Button(root, "Osusume", home, "OnClickOsusume");
		// The recommend button gets its own position tween, disabled like the others.
		Tween<TweenPosition>(osusume.gameObject.AddComponent<TweenPosition>().gameObject);
		// Each pair is a field name and its value; casting the first value to object gives the
		// array the element type (string, object), so values of different types share one list.
		foreach (var field in new[] { ("footerObj", (object)footer), ("statusDisp", status.GetComponent<HomeStatusDisp>()), ("girlObj", girl),
			("staminaObj", stamina), ("buttonReview", review), ("buttonOsusume", osusume), ("feverGauge", fever) })
			EngineHost.Bind(home, field.Item1, field.Item2);
		// The touch particle fields take arrays, here of one system each.
		foreach (var field in new[] { ("targetCamera", (object)camera), ("staminaObj", stamina), ("dokidokiHeartList", list),
			("dpPlusOnTapObj", plus.GetComponent<HomeDpPlusOnTapObj>()), ("sprSlap", Child(root, "Slap", typeof(UISprite)).GetComponent<UISprite>()),
			("particleTouchGood", new[] { Child(root, "Good", typeof(ParticleSystem)).GetComponent<ParticleSystem>() }),
			("particleTouchBad", new[] { Child(root, "Bad", typeof(ParticleSystem)).GetComponent<ParticleSystem>() }) })
			EngineHost.Bind(girl, field.Item1, field.Item2);
		// One step after closing the scene runs the objects' first frame, where the greeting,
		// hearts and popups are set up before any assert.
		EngineHost.EndScene();
		EngineHost.Step();
	}

	/// <summary>A player past the prologue and the first home tutorials.</summary>
	void Played(params TutorialMgr.eFlags[] more)
	{
		Boot(new[] { TutorialMgr.eFlags.HomePrologue, TutorialMgr.eFlags.HomeFirst, TutorialMgr.eFlags.HomeSecond, TutorialMgr.eFlags.HomeToCostume }.Concat(more).ToArray());
	}

	/// <summary>
	/// Looks for heart objects under the Hearts sibling of the girl; callers filter by activeSelf
	/// to keep only those on show.
	/// </summary>
	HomeDokidokiHeartObj[] Hearts { get { return girl.transform.parent.Find("Hearts").GetComponentsInChildren<HomeDokidokiHeartObj>(); } }
	/// <summary>
	/// Touches go to the girl sprite's Body child, the object the tests press on.
	/// </summary>
	GameObject Body { get { return girl.girlSprite.transform.Find("Body").gameObject; } }
	/// <summary>
	/// The name of the clip currently set on the sound driver's AudioSource, which is the last
	/// voice it was given.
	/// </summary>
	string Voice { get { return SingletonMonoBehaviour<SoundDriver>.Instance.GetComponent<AudioSource>().clip.name; } }
	/// <summary>
	/// Looks up the audio name of a sound menu row by id, from the row's first entry.
	/// </summary>
	static string Row(int id) { return new IdxResCS.File<IdxResCS.IdxRes_SoundData>("IdxRes/IdxRes_SoundMenu")[id][0].audio; }

	/// <summary>A quick tap: the finger is lifted before the next frame, so no drag collects more.</summary>
	void Touch(GameObject part, Vector3 at)
	{
		UICamera.Press(part, true, at);
		UICamera.Press(part, false, at);
		EngineHost.Step();
	}

	/// <summary>
	/// Clicks an event window through until it closes, the scene changes or maxFrames pass. On a
	/// Choice window it clicks Yes only once the button is enabled, so it waits frames until then.
	/// </summary>
	void PlayEvent(int maxFrames = 6000)
	{
		string start = Application.loadedLevelName;
		for (int i = 0; i < maxFrames && EventWindow.instance != null && Application.loadedLevelName == start; i++) {
			EngineHost.Step();
			EventWindow window = EventWindow.instance;
			if (window == null) break;
			// Any other window type advances when its own object is clicked.
			if (window.windowType != EventWindow.eWindowType.Choice) UICamera.Click(window.gameObject);
			else {
				UIButton yes = window.transform.Find("Window/ButtonYes").GetComponent<UIButton>();
				if (yes.isEnabled) UICamera.Click(yes.gameObject);
			}
		}
	}

	[Fact]
	public void HeartsWaitingOnTheGirlAreCollectedByTouchIntoDp()
	{
		// A fixed seed keeps the random parts of the heart placement and ads the same on every
		// run.
		UnityEngine.Random.seed = 3;
		Played();
		Home();
		// A new save has been away long: every heart is there, grown, and the long-absence greeting plays.
		Assert.Equal(Row((int)IdxResCS.IdxRes_SoundMenu.eID.voGreetingAfteralongtime), Voice);
		// The home screen recorded at least one ad on start.
		Assert.True(AdfurikunUtility.shown.Count > 0);
		HomeDokidokiHeartObj[] hearts = Hearts.Where(h => h.gameObject.activeSelf).ToArray();
		Assert.Equal(Mgr<StaminaMgr>().staminaNumMax, hearts.Length);
		// Each heart sits where a ray cast forward from it, up to 1000 units, hits the girl's
		// heart pop area.
		Assert.All(hearts, h => Assert.True(girl.girlSprite.IsHeartPopArea(new Ray(h.transform.position, Vector3.forward), 1000f)));
		Assert.Equal(1f, stamina.transform.Find("Bar").GetComponent<UIProgressBar>().value, 3);

		// DP starts at zero here, so a single tap on a grown heart leaves DP equal to this big
		// value.
		int big = Mgr<StaminaMgr>().idxResStaminaSpeedNow.dpValueBig;
		Touch(Body, hearts[0].transform.position);
		Assert.Equal(big, Mgr<StatusMgr>().dpNum);
		Assert.Equal(1, Mgr<StaminaMgr>().getTapCount());
		Assert.Equal(HomeDokidokiHeartObj.eState.Move, hearts[0].state);
		Assert.True(root.transform.Find("DpPlus").gameObject.activeSelf);
		// The plus sign sprite of the popup, checked by name.
		Assert.Equal("Num00_12", root.transform.Find("DpPlus/Plus").GetComponent<UISprite>().spriteName);

		// Far from every heart nothing is collected; the landing heart updates the display.
		Touch(Body, new Vector3(1000, 1000, 0));
		Assert.Equal(big, Mgr<StatusMgr>().dpNum);
		// Forty frames let the collected heart fly to its target and land. The display is then
		// checked as three digits, so a big value of 5 must read "005".
		EngineHost.Step(40);
		Assert.Equal(big.ToString("D3"), string.Concat(dpNumber.GetComponentsInChildren<UISprite>().Select(s => s.spriteName.Last())));

		// The long absence left one more heart due, which came at once; the next one takes an interval.
		Assert.True(hearts[0].gameObject.activeSelf);
		int due = Mgr<StaminaMgr>().heartDatas[0].dpValue;
		Touch(Body, hearts[0].transform.position);
		Assert.Equal(big + due, Mgr<StatusMgr>().dpNum);
		EngineHost.Step(40);
		Assert.False(hearts[0].gameObject.activeSelf);
		// Waits one interval in frames plus five. A duration of 10 s at 0.02 s per frame gives 505
		// steps.
		EngineHost.Step((int)(Mgr<StaminaMgr>().idxResStaminaSpeedNow.duration / EngineHost.FrameTime) + 5);
		Assert.True(hearts[0].gameObject.activeSelf);
		Assert.Equal(Mgr<StaminaMgr>().staminaNumMax, Mgr<StaminaMgr>().staminaNum);
	}

	[Fact]
	public void TheGreetingFollowsTheHourOnceASessionAndTheDisplaysFollowTheState()
	{
		Played();
		// Taking a heart just after a supply leaves the gauge below full, so the time-to-full
		// display has something to show.
		Mgr<StaminaMgr>().CollectHeart(Mgr<StaminaMgr>().Supply(DateTime.UtcNow));
		Mgr<StatusMgr>().AddLuck(0, 12);
		EngineHost.Step();
		// Relaunch starts a new session, so the greeting plays again and follows the clock instead
		// of the long-absence case.
		Relaunch();
		int hour = DateTime.Now.Hour;
		Home();
		// The hour picks the greeting: before 5 is midnight, 5 to 10 morning, 11 to 17 daytime,
		// and 18 on night.
		IdxResCS.IdxRes_SoundMenu.eID greeting = hour < 5 ? IdxResCS.IdxRes_SoundMenu.eID.voGreetingMidnight : hour < 11 ? IdxResCS.IdxRes_SoundMenu.eID.voGreetingMorning
			: hour < 18 ? IdxResCS.IdxRes_SoundMenu.eID.voGreetingDaytime : IdxResCS.IdxRes_SoundMenu.eID.voGreetingNight;
		Assert.Equal(Row((int)greeting), Voice);
		Assert.Equal("012", string.Concat(root.transform.Find("Status/Luck").GetComponentsInChildren<UISprite>().Select(s => s.spriteName.Last())));

		// The hearts were just taken: the time to full shows in hours and minutes, the gauge the hearts there.
		long seconds = Mgr<StaminaMgr>().GetSecondsUntilMax();
		string Shown(string n) { return string.Concat(stamina.transform.Find(n).GetComponentsInChildren<UISprite>().Select(s => s.spriteName.Last())); }
		// For example 3725 seconds shows "01" hours and "02" minutes, read together as "0102".
		Assert.Equal((seconds / 3600).ToString("D2") + (seconds / 60 % 60).ToString("D2"), Shown("Hour") + Shown("Minutes"));
		Assert.Equal((float)Mgr<StaminaMgr>().staminaNum / Mgr<StaminaMgr>().staminaNumMax, stamina.transform.Find("Bar").GetComponent<UIProgressBar>().value, 3);

		// The message is one of the random ones; the greeting is done for this session.
		UILabel message = new GameObject("Message", typeof(UILabel), typeof(HomeMessageMgr)).GetComponent<UILabel>();
		EngineHost.Step();
		var messages = new IdxResCS.File<IdxResCS.IdxRes_HomeMessage>("IdxRes/IdxRes_HomeMessage").Select(d => d[0]);
		Assert.Contains(message.text, messages.Where(m => m.isRandom).Select(m => m.text));
		Assert.True(Mgr<StaminaMgr>().isGreetingDone);
	}

	[Fact]
	public void RepeatedTouchesBringHappyThenAnnoyedReactions()
	{
		Played();
		Home();
		// The seed is set after Home so the touch reactions alone draw from it.
		UnityEngine.Random.seed = 7;
		HomeTouchCircleObj chest = girl.girlSprite.transform.parent.GetComponentsInChildren<HomeTouchCircleObj>().First(c => c.name == "Chest");
		string[] happy = new[] { SoundDriver.SE_TYPE.VOICE_BV_DSR_01, SoundDriver.SE_TYPE.VOICE_BV_DSR_02, SoundDriver.SE_TYPE.VOICE_BV_DPCLT_01 }.Select(t => Row((int)t)).ToArray();
		string[] annoyed = new[] { SoundDriver.SE_TYPE.VOICE_BV_AT_01, SoundDriver.SE_TYPE.VOICE_BV_AT_02, SoundDriver.SE_TYPE.VOICE_BV_ANG_01 }.Select(t => Row((int)t)).ToArray();
		int before = AudioSource.played.Count;
		// Twenty-five taps on the chest circle's centre; the test expects both happy and annoyed
		// voices among the clips played.
		for (int i = 0; i < 25; i++) Touch(Body, chest.transform.position + new Vector3(0, 0, 0));
		string[] voices = AudioSource.played.Skip(before).Select(p => p.clip).ToArray();
		Assert.Contains(voices, v => happy.Contains(v));
		Assert.Contains(voices, v => annoyed.Contains(v));
		Assert.Equal(chest.animStateName, girl.girlSprite.GetComponent<Animator>().currentState);

		// A costume changed later, as for a story, takes the touches on its new sprite.
		girl.ChangeCostume(0, 1);
		EngineHost.Step();
		chest = girl.girlSprite.transform.parent.GetComponentsInChildren<HomeTouchCircleObj>().First(c => c.name == "Chest");
		Touch(Body, chest.transform.position);
		Assert.Equal(chest.animStateName, girl.girlSprite.GetComponent<Animator>().currentState);
	}

	[Fact]
	public void TheHomeTutorialsOpenWhenTheirConditionsAreMet()
	{
		// With only the prologue done, the first home tutorial opens on start; two Right clicks
		// and Close go through its pages.
		Boot(TutorialMgr.eFlags.HomePrologue);
		Home();
		Assert.Equal(PopupWindow.eType.Tutorial, PopupWindow.instance.type);
		Assert.Equal("Tutorial1-1", PopupWindow.instance.transform.Find("Window/Sprite").GetComponent<UI2DSprite>().sprite2D.name);
		PopupWindow.instance.GetComponent<TutorialWindow>().OnClickButtonRight();
		PopupWindow.instance.GetComponent<TutorialWindow>().OnClickButtonRight();
		PopupWindow.instance.GetComponent<TutorialWindow>().OnClickButtonClose();
		EngineHost.Step(20);

		// Enough DP brings the fever tutorial, then the one pointing at the costume button.
		HomeDokidokiHeartObj[] hearts = Hearts.Where(h => h.gameObject.activeSelf).ToArray();
		// Collecting one heart gives enough DP for the fever tutorial to open.
		Touch(Body, hearts[0].transform.position);
		Assert.Equal("Tutorial2-1", PopupWindow.instance.transform.Find("Window/Sprite").GetComponent<UI2DSprite>().sprite2D.name);
		PopupWindow.instance.GetComponent<TutorialWindow>().OnClickButtonRight();
		PopupWindow.instance.GetComponent<TutorialWindow>().OnClickButtonClose();
		EngineHost.Step(20);
		// Adding the price of costume 1 and tapping an empty spot runs the check again without
		// collecting, which opens the costume tutorial.
		Mgr<StatusMgr>().AddDp(Mgr<CostumeMgr>().idxResCostumes[1].price);
		Touch(Body, new Vector3(1000, 1000, 0));
		Assert.Equal("Tutorial3-1", PopupWindow.instance.transform.Find("Window/Sprite").GetComponent<UI2DSprite>().sprite2D.name);
		PopupWindow.instance.GetComponent<TutorialWindow>().OnClickButtonRight();
		PopupWindow.instance.GetComponent<TutorialWindow>().OnClickButtonClose();
		EngineHost.Step(20);
		UIButton costume = footer.uiButtons[(int)FooterMgr.eButtonId.Costume];
		Assert.True(costume.isEnabled);
		// The tutorial arrow is parented to the costume footer button, which stays enabled.
		Assert.Same(costume.transform, TutorialArrowObj.instance.transform.parent);
	}

	[Fact]
	public void AWonCostumeBringsAFeverThenItsStory()
	{
		Played(TutorialMgr.eFlags.CostumeAfterGet);
		// Wearing costume 1 and opening every peep hole wins it, which starts fever when Home
		// opens.
		Mgr<CostumeMgr>().SetCostumeIdAct(1);
		for (int i = 0; i < Mgr<CostumeMgr>().correctNumMax; i++) Mgr<CostumeMgr>().OpenPeepHole(i, Vector3.zero);
		Home();
		Assert.True(Mgr<StaminaMgr>().isFeverMode);
		Assert.True(loveEffect.activeSelf);
		Assert.True(SingletonMonoBehaviour<BgmPlayer>.Instance.IsPlaying("bgm_01"));
		Assert.False(footer.gameObject.activeSelf);
		Assert.False(fever.isEnableTimer);
		// The fever timer starts only after the opening frames, not on the first frame.
		EngineHost.Step(20);
		Assert.True(fever.isEnableTimer);

		// New hearts come at the fever bonus.
		int slot = 0;
		Mgr<StaminaMgr>().CollectHeart(slot);
		// A heart collected during fever regrows after the fever interval and is worth the fever
		// DP bonus.
		EngineHost.Step((int)(Mgr<StaminaMgr>().idxResStaminaSpeedNow.durationFever / EngineHost.FrameTime) + 5);
		Assert.Equal(Mgr<CostumeMgr>().feverDpBonus, Mgr<StaminaMgr>().heartDatas[slot].dpValue);

		// Once the fever time limit runs out, the music, effect and story event follow. The Cos01
		// flag is already set while the event window is open, and the footer shows only after the
		// event is played.
		EngineHost.Step((int)(Mgr<CostumeMgr>().feverLimitTime / EngineHost.FrameTime));
		Assert.False(Mgr<StaminaMgr>().isFeverMode);
		Assert.False(loveEffect.activeSelf);
		Assert.True(SingletonMonoBehaviour<BgmPlayer>.Instance.IsPlaying("bgm_00"));
		Assert.False(footer.gameObject.activeSelf);
		Assert.NotNull(EventWindow.instance);
		Assert.True(Mgr<TutorialMgr>().IsFinished(TutorialMgr.eFlags.Cos01));
		PlayEvent();
		Assert.Null(EventWindow.instance);
		Assert.True(footer.gameObject.activeSelf);
	}

	[Fact]
	public void ANewGamePlaysThePrologueRegistersOnYesAndReloadsHome()
	{
		Boot();
		Home();
		Assert.NotNull(EventWindow.instance);
		Assert.False(footer.gameObject.activeSelf);
		// Passes only when the girl wears costume 0.
		Assert.Equal(1, girl.girlSprite.costumeId == 0 ? 1 : 0);
		// The view changed the costume before the girl's start, which still places her hearts.
		Assert.Equal(Mgr<StaminaMgr>().staminaNumMax, Hearts.Count(h => h.gameObject.activeSelf));
		// Playing through the prologue reloads the same scene, marks the prologue and greeting
		// done, and registers a Kii user. That user's name is stored in PlayerPrefs and parses as
		// a Guid.
		PlayEvent();
		Assert.Equal("PreviewHome", Application.loadedLevelName);
		Assert.True(Mgr<TutorialMgr>().IsFinished(TutorialMgr.eFlags.HomePrologue));
		Assert.True(Mgr<StaminaMgr>().isGreetingDone);
		Assert.NotNull(KiiUser.CurrentUser);
		Assert.True(Guid.TryParse(PlayerPrefs.GetString("Kii_UserName"), out _));
	}

	[Fact]
	public void AllSevenStoriesSeenBringTheEndingThenTheCostumeScreen()
	{
		Played(TutorialMgr.eFlags.CostumeAfterGet, TutorialMgr.eFlags.HomeAfterFever, TutorialMgr.eFlags.HomeLuck);
		// Acquires every costume from 1 up and sets the flag whose value equals each index,
		// marking each costume's story as seen.
		for (int i = 1; i < CostumeMgr.COSTUME_NUM_MAX; i++) {
			Mgr<CostumeMgr>().AcquireCostume(i);
			Mgr<TutorialMgr>().SetFlag((TutorialMgr.eFlags)i);
		}
		Home();
		Assert.NotNull(EventWindow.instance);
		PlayEvent();
		Assert.Equal("PreviewCostume", Application.loadedLevelName);
		Assert.True(Mgr<TutorialMgr>().IsFinished(TutorialMgr.eFlags.Ending));
	}

	/// <summary>Takes every heart and taps the refill button.</summary>
	void OpenRefill()
	{
		foreach (int i in Enumerable.Range(0, Mgr<StaminaMgr>().staminaNumMax)) Mgr<StaminaMgr>().CollectHeart(i);
		stamina.ManualUpdate();
		UICamera.Click(stamina.buttonSupply.gameObject);
		EngineHost.Step(3);
	}

	[Fact]
	public void TheRefillButtonFillsHeartsWithLuckOrSendsToTheShopOrRefillsOnceADayByAPost()
	{
		// The refill tutorial flag is set so no tutorial covers the popup.
		Played(TutorialMgr.eFlags.HomeStaminaSuply);
		Home();
		// The catch-up of a new save leaves one more heart due at once; then none for an interval.
		foreach (int i in Enumerable.Range(0, Mgr<StaminaMgr>().staminaNumMax)) Mgr<StaminaMgr>().CollectHeart(i);
		EngineHost.Step(2);
		foreach (int i in Enumerable.Range(0, Mgr<StaminaMgr>().staminaNumMax)) Mgr<StaminaMgr>().CollectHeart(i);
		stamina.ManualUpdate();
		int cost = Mgr<StaminaMgr>().idxResStaminaMax[0].supplyCost;

		// No luck: the go-to-shop popup opens the store view.
		UICamera.Click(stamina.buttonSupply.gameObject);
		EngineHost.Step(3);
		Assert.Equal(PopupWindow.eType.BuyStaminaSupply, PopupWindow.instance.type);
		Assert.True(PopupWindow.instance.transform.Find("Window/ButtonShare").gameObject.activeSelf);
		UICamera.Click(PopupWindow.instance.transform.Find("Window/ButtonYes").gameObject);
		Assert.Equal(PopupWindow.eType.GotoShop, PopupWindow.instance.type);
		UICamera.Click(PopupWindow.instance.transform.Find("Window/ButtonYes").gameObject);
		Assert.Contains("PurchaseView", AppCCloud.shown);
		Assert.Equal(0, Mgr<StaminaMgr>().staminaNum);
		EngineHost.Step(20);

		// With luck: all hearts, luck spent.
		Mgr<StatusMgr>().AddLuck(cost, 1);
		UICamera.Click(stamina.buttonSupply.gameObject);
		EngineHost.Step(3);
		UICamera.Click(PopupWindow.instance.transform.Find("Window/ButtonYes").gameObject);
		Assert.Equal(Mgr<StaminaMgr>().staminaNumMax, Mgr<StaminaMgr>().staminaNum);
		Assert.Equal(1, Mgr<StatusMgr>().luckNum);
		EngineHost.Step(20);

		// Once a day, a post of the screenshot refills for free.
		OpenRefill();
		// Sharing posts one tweet carrying the screenshot file, and fills the hearts without
		// spending luck.
		UICamera.Click(PopupWindow.instance.transform.Find("Window/ButtonShare").gameObject);
		EngineHost.Step(3);
		Prime31.TwitterCombo.Post post = Assert.Single(Prime31.TwitterCombo.posts);
		Assert.Equal(PopupWindow.GetScreenshotPath(), post.imagePath);
		Assert.True(File.Exists(post.imagePath));
		Assert.Equal(Mgr<StaminaMgr>().staminaNumMax, Mgr<StaminaMgr>().staminaNum);
		Assert.Equal(1, Mgr<StatusMgr>().luckNum);
		EngineHost.Step(20);
		// A second refill the same day hides the share button.
		OpenRefill();
		Assert.False(PopupWindow.instance.transform.Find("Window/ButtonShare").gameObject.activeSelf);
	}

	[Fact]
	public void TheReviewWallAndIdleAdFollowTheirSettings()
	{
		Played();
		// Two more costumes and the story and tutorial flags keep other popups away, and both ad
		// settings are turned on.
		for (int i = 1; i < 3; i++) Mgr<CostumeMgr>().AcquireCostume(i);
		Mgr<TutorialMgr>().SetFlag(TutorialMgr.eFlags.CostumeAfterGet);
		Mgr<TutorialMgr>().SetFlag(TutorialMgr.eFlags.Cos01);
		Mgr<TutorialMgr>().SetFlag(TutorialMgr.eFlags.Cos02);
		Mgr<TutorialMgr>().SetFlag(TutorialMgr.eFlags.HomeAfterFever);
		Mgr<TutorialMgr>().SetFlag(TutorialMgr.eFlags.HomeLuck);
		KiiDataMgr.kiiData.ad_wall = true;
		KiiDataMgr.kiiData.ad_popup = true;
		Home();
		Assert.True(review.gameObject.activeSelf);
		Assert.True(osusume.gameObject.activeSelf);
		// Clicking review hides its button, opens a review page and, after a relaunch, leaves the
		// player marked as reviewed.
		UICamera.Click(review.gameObject);
		Assert.False(review.gameObject.activeSelf);
		Assert.Contains(EtceteraAndroid.shown, s => s.Contains("review", StringComparison.OrdinalIgnoreCase));
		UICamera.Click(osusume.gameObject);
		Assert.Equal(new[] { "wall" }, GameFeatUtility.shown);

		// Three costumes raised the heart speed; closing its popup shows the interstitial.
		Assert.Equal(PopupWindow.eType.StaminaSpeedLvUp, PopupWindow.instance.type);
		UICamera.Click(PopupWindow.instance.transform.Find("Window/ButtonClose").gameObject);
		EngineHost.Step(20);
		Assert.Equal(new[] { "wall", "popup" }, GameFeatUtility.shown);

		// After an ad the idle clock waits for a touch; then 30 s without one shows it again.
		EngineHost.Step((int)(60 / EngineHost.FrameTime));
		Assert.Equal(2, GameFeatUtility.shown.Count);
		// A touch held for one frame restarts the clock. After 29 s there is still no ad, and
		// after 2 s more the third one shows.
		Input.SetTouches(new Touch { position = new Vector2(100, 100) });
		EngineHost.Step();
		Input.SetTouches();
		EngineHost.Step((int)(29 / EngineHost.FrameTime));
		Assert.Equal(2, GameFeatUtility.shown.Count);
		EngineHost.Step((int)(2 / EngineHost.FrameTime));
		Assert.Equal(3, GameFeatUtility.shown.Count);

		Relaunch();
		Assert.True(Mgr<StatusMgr>().isReviewed);
	}
}
