/*
 * Builds the costume challenge scene by hand on top of the booted managers, binding each script's
 * fields as its scene file would. It then plays the scene through simulated clicks, drags, touches
 * and frame steps. Each test first calls Played, which boots a player and must come first because
 * Challenge already uses the managers. Then Challenge(id) builds the scene for that costume and
 * Start taps it into play. The tests check the popups that open, the sounds played, the heart
 * icons, the clock digits, and what is saved after a relaunch.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The costume challenge (PreviewCostumeGet) on the boot objects: find the snapshots' spots on the shadowed girl in time.</summary>
public class ChallengeTests : GameTest
{
	CostumeGetMain main;
	CostumeGetWeekPointList points;
	CostumeGetCursorObj cursor;
	CostumeGetTimer timer;
	GameObject root, hearts, snapshot, oshii, girlParent;
	UIButton pause, share;

	/// <summary>
	/// The component is returned disabled, so it stays idle until the scene's scripts enable it,
	/// and the caller sets its duration.
	/// </summary>
	static T Off<T>(GameObject go) where T : Behaviour
	{
		T c = go.GetComponent<T>();
		c.enabled = false;
		return c;
	}

	/// <summary>
	/// Each pair is a field name on the script and the value to put there, so the names must match
	/// the script's own field names.
	/// </summary>
	static void Bind(MonoBehaviour script, params (string, object)[] fields)
	{
		foreach (var f in fields) EngineHost.Bind(script, f.Item1, f.Item2);
	}

	/// <summary>The objects the challenge scene holds, as its scene file would; the boot objects came first.</summary>
	void Challenge(int costumeId)
	{
		// The costume is chosen before the scene begins; later checks on "Cos02_" names for id 2
		// show that the scene reads it from here.
		Mgr<CostumeMgr>().SetCostumeIdAct(costumeId);
		EngineHost.BeginScene();
		foreach (Type t in new[] { typeof(SoundDriver), typeof(BgmPlayer), typeof(InputMgr), typeof(SendTwitter) }) new GameObject(t.Name, t);
		GameObject fx = new GameObject("SSEffectMgr", typeof(SSEffectMgr));
		// One child per effect id from 0 up to CosMaster2, named after the id, in enum order.
		// Tests can then index ssEffects with (int)CosMaster1 or (int)CosMaster2.
		fx.GetComponent<SSEffectMgr>().ssEffects = Enumerable.Range(0, (int)SSEffectMgr.eEffectId.CosMaster2 + 1)
			.Select(i => Child(fx, ((SSEffectMgr.eEffectId)i).ToString(), typeof(Script_SpriteStudio_PartsRoot)).GetComponent<Script_SpriteStudio_PartsRoot>()).ToArray();
		root = new GameObject("UI Root", typeof(UIRoot), typeof(UIPanel));
		Camera camera = Child(root, "Camera", typeof(Camera), typeof(UICamera)).GetComponent<Camera>();
		// With the stub camera, units per pixel = 2 × 568 / 1136 = 1, so one world unit is one
		// screen pixel on the 1136-pixel-high screen.
		camera.orthographicSize = Screen.height / 2;
		main = Child(root, "Main", typeof(CostumeGetMain)).GetComponent<CostumeGetMain>();

		// The girl: her body is zoomed and holds her sprite, the hidden spots and the opened holes.
		ValkyrieObj valkyrie = Child(root, "Valkyrie", typeof(ValkyrieObj), typeof(TweenColor)).GetComponent<ValkyrieObj>();
		Off<TweenColor>(valkyrie.gameObject).duration = 0.5f;
		GameObject body = Child(valkyrie.gameObject, "Body");
		girlParent = Child(body, "Girl");
		points = Child(body, "Points", typeof(CostumeGetWeekPointList)).GetComponent<CostumeGetWeekPointList>();
		// The single point object is a template: it is hidden and handed to the list as
		// prefabWeekpoint.
		GameObject point = Child(points.gameObject, "Point", typeof(CostumeGetWeekpointObj));
		EngineHost.Bind(point.GetComponent<CostumeGetWeekpointObj>(), "sprite", Child(point, "Sprite", typeof(UISprite), typeof(Animator)).GetComponent<UISprite>());
		point.SetActive(false);
		EngineHost.Bind(points, "prefabWeekpoint", point);
		GameObject hole = Child(body, "Hole");
		Child(hole, "Anim", typeof(Animator));
		// The hole is likewise a hidden template, bound to the girl below as prefabPeephole.
		hole.SetActive(false);
		// Each particle system is a separate child of the root, so the two CosGet systems are
		// distinct objects.
		ParticleSystem Particle(string n) { return Child(root, n, typeof(ParticleSystem)).GetComponent<ParticleSystem>(); }

		cursor = Child(root, "Cursor", typeof(CostumeGetCursorObj), typeof(Animator)).GetComponent<CostumeGetCursorObj>();
		UISprite holeCursor = Child(cursor.gameObject, "HoleCursor", typeof(UISprite)).GetComponent<UISprite>();
		oshii = Child(root, "Oshii", typeof(TweenAlpha), typeof(UISprite));
		Off<TweenAlpha>(oshii).duration = 0.5f;
		// animatorCursor and animatorHole are both bound to the one Animator on the cursor, which
		// is the Animator the near-miss test reads the speed of.
		Bind(cursor, ("valkyrieObj", valkyrie), ("holePink", Child(cursor.gameObject, "Pink", typeof(UISprite), typeof(AnimatedAlpha)).GetComponent<UISprite>()),
			("goOshii", oshii), ("animatorCursor", cursor.GetComponent<Animator>()), ("animatorHole", cursor.GetComponent<Animator>()));
		Bind(valkyrie, ("targetCamera", camera), ("girlSpriteParent", girlParent), ("cursorObj", cursor), ("sprHoleCursor", holeCursor),
			("colliderDragArea", Child(root, "DragArea", typeof(BoxCollider2D)).GetComponent<BoxCollider2D>()), ("prefabPeephole", hole),
			("particleHoleOpen", new[] { Particle("HoleOpen") }), ("particleCosGet", new[] { Particle("CosGet0"), Particle("CosGet1") }), ("weekpointList", points),
			("inputScript", new GameObject("Input", typeof(InputScript)).GetComponent<InputScript>()));

		hearts = Child(root, "Hearts", typeof(CostumeGetCorrectNumbers));
		EngineHost.Bind(hearts.GetComponent<CostumeGetCorrectNumbers>(), "prefabHeart", Child(hearts, "Heart", typeof(UISprite), typeof(Animation)));
		timer = Child(root, "Timer", typeof(CostumeGetTimer)).GetComponent<CostumeGetTimer>();
		// Two digit sprites each for minutes and seconds. Yellow is bound for the alert and red
		// for time up, and the time-up test reads red back from the colon.
		Bind(timer, ("min", Number(timer.gameObject, "Min", 2)), ("sec", Number(timer.gameObject, "Sec", 2)),
			("coron", Child(timer.gameObject, "Coron", typeof(UISprite)).GetComponent<UISprite>()), ("colorAlert", new Color(1, 1, 0)), ("colorTimeup", new Color(1, 0, 0)));

		snapshot = Child(root, "Snapshot", typeof(CostumeGetSnapshotList));
		Off<TweenScale>(Child(snapshot, "ListRoot", typeof(TweenScale))).duration = 0.3f;
		Bind(snapshot.GetComponent<CostumeGetSnapshotList>(), ("goListRoot", snapshot.transform.Find("ListRoot").gameObject), ("goTitle", Child(snapshot, "Title")),
			("sprTimer", Child(snapshot, "Timer", typeof(UISprite)).GetComponent<UISprite>()), ("sprTimerNumber", Child(snapshot, "TimerNumber", typeof(UISprite)).GetComponent<UISprite>()),
			("prefabHakken", Child(root, "Hakken")));
		CostumeGetWeekpointLoader loader = Child(root, "Stage", typeof(CostumeGetWeekpointLoader)).GetComponent<CostumeGetWeekpointLoader>();
		Bind(loader, ("weekpointList", points), ("valkyrieObj", valkyrie));
		// snapShotList is set directly, unlike the fields bound by name around it.
		loader.snapShotList = snapshot.GetComponent<CostumeGetSnapshotList>();

		pause = Child(root, "Pause", typeof(UIButton)).GetComponent<UIButton>();
		// The buttons call main's handlers by method name, so renaming one of those handlers
		// breaks these links without a compile error.
		pause.onClick.Add(new EventDelegate { target = main, methodName = "OnClickBackButton" });
		share = Child(root, "Share", typeof(UIButton), typeof(UIPlayAnimation)).GetComponent<UIButton>();
		share.onClick.Add(new EventDelegate { target = main, methodName = "OnClickShareButton" });
		share.GetComponent<UIPlayAnimation>().onFinished.Add(new EventDelegate { target = main, methodName = "OnClickShareButtonAnimFinished" });
		GameObject status = Child(root, "Status", typeof(HomeStatusDisp));
		Bind(status.GetComponent<HomeStatusDisp>(), ("numberLuck", Number(status, "Luck", 3)), ("numberDp", Number(status, "Dp", 3)));
		Bind(main, ("valkyrieObj", valkyrie), ("stageLoader", loader), ("weekPointList", points), ("cursorObj", cursor), ("correctNumbers", hearts.GetComponent<CostumeGetCorrectNumbers>()),
			("timerObj", timer), ("uiPanel", root.GetComponent<UIPanel>()), ("buttonPause", pause), ("buttonShare", share),
			("statusDisp", status.GetComponent<HomeStatusDisp>()), ("snapShotList", snapshot.GetComponent<CostumeGetSnapshotList>()), ("goCongratulation", Child(root, "Congratulation")));
		EngineHost.EndScene();
		// One frame runs after the scene ends, so the scene has started before any test looks at
		// it.
		EngineHost.Step();
	}

	/// <summary>A player past the first costume tutorials, with the challenge's tutorial seen unless asked.</summary>
	void Played(bool firstChallenge = false)
	{
		// The four flags mark the earlier home and costume tutorials as done. CostumeGetFirst is
		// left unset only when a test wants the challenge's own tutorial popup.
		Boot(TutorialMgr.eFlags.HomePrologue, TutorialMgr.eFlags.HomeToCostume, TutorialMgr.eFlags.CostumeFirst, TutorialMgr.eFlags.CostumeAfterGet);
		if (!firstChallenge) Mgr<TutorialMgr>().SetFlag(TutorialMgr.eFlags.CostumeGetFirst);
	}

	static PopupWindow Popup { get { return PopupWindow.instance; } }
	static string Message { get { return Popup.transform.Find("Window/Message").GetComponent<UILabel>().text; } }
	/// <summary>
	/// The button name is appended to "Window/Button", so "Close", "Yes" and "No" click
	/// ButtonClose, ButtonYes and ButtonNo.
	/// </summary>
	static void Answer(string button) { UICamera.Click(Popup.transform.Find("Window/Button" + button).gameObject); }
	/// <summary>
	/// The audio name in the first column of the sound table row with that id, to compare with
	/// played clip names.
	/// </summary>
	static string Row(int id) { return new IdxResCS.File<IdxResCS.IdxRes_SoundData>("IdxRes/IdxRes_SoundCosGet")[id][0].audio; }
	/// <summary>
	/// Tests note AudioSource.played.Count before an action and pass it here to get only the clips
	/// played since then.
	/// </summary>
	static string[] Since(int count) { return AudioSource.played.Skip(count).Select(p => p.clip).ToArray(); }
	/// <summary>
	/// One sprite name per heart: "Icon_Weakpoint2" for a spot not yet found and "Icon_Weakpoint"
	/// for a found one, as the tests assert.
	/// </summary>
	string[] Lit { get { return hearts.GetComponentsInChildren<UISprite>().Select(s => s.spriteName).ToArray(); } }
	/// <summary>
	/// correctIdArray holds indexes into weekPoints, so Correct(i) picks the i-th spot to find.
	/// </summary>
	int Correct(int i) { return points.correctIdArray[i]; }

	/// <summary>Steps until the popup of that type is open.</summary>
	static void Await(PopupWindow.eType type) { Assert.True(EngineHost.StepUntil(() => Popup != null && Popup.type == type, 2400), "no " + type + " popup"); }

	/// <summary>Taps through the tap-to-start popup and waits out the snapshots and their count until the cursor is out.</summary>
	void Start()
	{
		Await(PopupWindow.eType.TapToStart);
		Answer("Close");
		Assert.True(EngineHost.StepUntil(() => cursor.gameObject.activeSelf, 600));
	}

	/// <summary>Drags the cursor onto a point of the world and taps it there, then lets the hole's animation end (by default).</summary>
	void OpenAt(Vector3 at, int frames = 20)
	{
		// The drag is the offset from where the cursor is now to the target, so the cursor ends on
		// the target. Passing 1 frame lets a test look while the hole is still opening.
		UICamera.Drag(cursor.gameObject, (Vector2)(at - cursor.transform.position));
		UICamera.Click(cursor.gameObject);
		EngineHost.Step(frames);
	}

	Vector3 Spot(int i) { return points.weekPoints[Correct(i)].transform.position; }

	[Fact]
	public void AFirstChallengeTeachesShowsTheSpotsAndFindingThemAllWinsTheCostume()
	{
		Played(firstChallenge: true);
		Mgr<StatusMgr>().AddDp(Mgr<CostumeMgr>().idxResCostumes[2].price);
		Challenge(2);
		IdxResCS.IdxRes_Costume costume = Mgr<CostumeMgr>().idxResCostumes[2];
		Assert.True(SingletonMonoBehaviour<BgmPlayer>.Instance.IsPlaying("bgm_01"));
		Assert.True(girlParent.transform.Find("Cos02_Shadow"));
		Assert.Equal(costume.correctNum, points.correctIdArray.Count);
		// Every heart starts unlit, one per spot to find.
		Assert.Equal(Enumerable.Repeat("Icon_Weakpoint2", costume.correctNum), Lit);
		Assert.False(pause.gameObject.activeSelf);

		Await(PopupWindow.eType.Tutorial);
		Assert.Equal("Tutorial5-1", Popup.transform.Find("Window/Sprite").GetComponent<UI2DSprite>().sprite2D.name);
		// Three clicks on the right arrow page through the tutorial before it can be closed.
		for (int i = 0; i < 3; i++) UICamera.Click(Popup.transform.Find("Window/Page/ButtonRight").gameObject);
		Answer("Close");
		Await(PopupWindow.eType.TapToStart);
		// The start popup names the number of spots (か所) and the time limit in seconds (秒) from
		// the costume's data.
		Assert.Contains(costume.correctNum + "か所", Message);
		Assert.Contains(costume.limitTime + "秒", Message);

		// The snapshots of the spots to find, counted down from five, then the clock runs.
		int sounds = AudioSource.played.Count;
		Answer("Close");
		Assert.True(EngineHost.StepUntil(() => snapshot.activeSelf, 30));
		// One snapshot per spot, in correctIdArray order, named by its id in two digits: id 7
		// gives "SnapCos02_07".
		Assert.Equal(points.correctIdArray.Select(i => "SnapCos02_" + i.ToString("D2")), snapshot.transform.Find("ListRoot").GetComponentsInChildren<UISprite>().Select(s => s.spriteName));
		Assert.True(EngineHost.StepUntil(() => cursor.gameObject.activeSelf, 600));
		Assert.False(snapshot.activeSelf);
		// Five count ticks, one for each step of the countdown from five.
		Assert.Equal(5, Since(sounds).Count(c => c == Row((int)IdxResCS.IdxRes_SoundCosGet.eID.seHintCount)));
		Assert.True(pause.gameObject.activeSelf && share.gameObject.activeSelf);
		EngineHost.Step(30);
		// Thirty frames after the cursor appears, the clock already reads a second under the
		// limit; a 60-second limit would show "0059".
		Assert.Equal(Shows(costume.limitTime - 1), Clock);

		for (int i = 0; i < costume.correctNum; i++) {
			OpenAt(Spot(i));
			// Each spot found lights exactly one more heart.
			Assert.Equal(i + 1, Lit.Count(s => s == "Icon_Weakpoint"));
		}
		Assert.True(Mgr<CostumeMgr>().costumeDatas[2].isAcquired);
		GameObject master = SingletonMonoBehaviour<SSEffectMgr>.Instance.ssEffects[(int)SSEffectMgr.eEffectId.CosMaster1].gameObject;
		Assert.True(EngineHost.StepUntil(() => master.activeSelf, 300));
		Await(PopupWindow.eType.NewCostume);
		// The CosMaster1 effect has been hidden again by the time the new-costume popup opens.
		Assert.False(master.activeSelf);
		Assert.Contains(costume.costumeName, Message);
		// Find returns a Transform, tested through the engine's implicit bool: the shadow sprite
		// that was there at the start is gone after the win.
		Assert.False(girlParent.transform.Find("Cos02_Shadow"));
		Assert.Contains(Row((int)IdxResCS.IdxRes_SoundCosGet.eID.voClear), Since(sounds));
		Answer("Close");
		Assert.True(EngineHost.StepUntil(() => Application.loadedLevelName == "PreviewHome", 120));
		Relaunch();
		// After the relaunch the costume is saved as acquired, is the one worn, and the challenge
		// tutorial counts as done.
		Assert.True(Mgr<CostumeMgr>().costumeDatas[2].isAcquired);
		Assert.Equal(2, Mgr<CostumeMgr>().costumeId);
		Assert.True(Mgr<TutorialMgr>().IsFinished(TutorialMgr.eFlags.CostumeGetFirst));
	}

	/// <summary>The clock as shown, minutes and seconds: "0100" for 1:00.</summary>
	string Clock { get { return string.Concat(timer.transform.Find("Min").GetComponentsInChildren<UISprite>().Concat(timer.transform.Find("Sec").GetComponentsInChildren<UISprite>()).Select(s => s.spriteName.Last())); } }
	/// <summary>
	/// For example, 75 seconds gives "01" and "15", so "0115".
	/// </summary>
	static string Shows(int seconds) { return (seconds / 60).ToString("D2") + (seconds % 60).ToString("D2"); }

	[Fact]
	public void AHoleFarFromEverySpotIsAMissANearOneSaysSoAndATapOnTheGirlMovesTheCursor()
	{
		Played();
		Challenge(1);
		Start();
		// A drag shows the pink hole, which fades out once the drag stops.
		AnimatedAlpha pink = cursor.transform.Find("Pink").GetComponent<AnimatedAlpha>();
		UICamera.Drag(cursor.gameObject, new Vector2(5, 0));
		EngineHost.Step();
		// One frame after a 5-unit drag, the pink hole's alpha is between 0.6 and 0.7; 30 frames
		// after the drag stops it is 0.
		Assert.InRange(pink.alpha, 0.6f, 0.7f);
		EngineHost.Step(30);
		Assert.Equal(0f, pink.alpha);
		Vector3 tap = new Vector3(-80, 150, 0);
		// A press held for 10 frames on the girl's body sprite, then released, moves the cursor to
		// the press point, checked to one decimal place.
		UICamera.Press(girlParent.transform.Find("Sprite_Cos01(Clone)/Body").gameObject, true, tap);
		EngineHost.Step(10);
		UICamera.Press(girlParent.transform.Find("Sprite_Cos01(Clone)/Body").gameObject, false);
		Assert.Equal(tap.x, cursor.transform.position.x, 1);
		Assert.Equal(tap.y, cursor.transform.position.y, 1);

		int sounds = AudioSource.played.Count;
		// (2000, 2000) lies far from every spot. Either of the two miss voices may play, along
		// with the open sound, and no heart lights.
		OpenAt(new Vector3(2000, 2000, 0));
		Assert.Contains(Since(sounds), c => c == Row((int)IdxResCS.IdxRes_SoundCosGet.eID.voOpenNothing00) || c == Row((int)IdxResCS.IdxRes_SoundCosGet.eID.voOpenNothing01));
		Assert.Contains(Row((int)IdxResCS.IdxRes_SoundCosGet.eID.seOpen), Since(sounds));
		Assert.True(cursor.gameObject.activeSelf);
		Assert.Equal(0, Lit.Count(s => s == "Icon_Weakpoint"));

		// Near a spot: the near voice, its mark where the hole was, a quicker cursor while it stays near.
		int top = Enumerable.Range(0, points.correctIdArray.Count).OrderBy(i => -Spot(i).y).First();
		sounds = AudioSource.played.Count;
		// One frame only, so the Oshii mark is checked while it is still shown at the cursor's
		// place; after 20 more frames it is hidden.
		OpenAt(Spot(top) + new Vector3(0, 100, 0), 1);
		Assert.Contains(Row((int)IdxResCS.IdxRes_SoundCosGet.eID.voOpenInNear), Since(sounds));
		Assert.True(oshii.activeSelf);
		Assert.Equal(cursor.transform.localPosition, oshii.transform.localPosition);
		EngineHost.Step(20);
		Assert.False(oshii.activeSelf);
		// The cursor Animator's speed lies between 0.8 and 0.99 here.
		Assert.InRange(cursor.GetComponent<Animator>().speed, 0.8f, 0.99f);
		Assert.Equal(0, Lit.Count(s => s == "Icon_Weakpoint"));

		// On it: found once, and the same spot again is a miss.
		sounds = AudioSource.played.Count;
		OpenAt(Spot(top));
		Assert.Contains(Row((int)IdxResCS.IdxRes_SoundCosGet.eID.voOpenFind01), Since(sounds));
		Assert.True(points.weekPoints[Correct(top)].transform.Find("Sprite").GetComponent<UISprite>().enabled);
		// Opening the found spot a second time lights no new heart, and the costume's hole count
		// stays 1.
		OpenAt(Spot(top));
		Assert.Equal(1, Lit.Count(s => s == "Icon_Weakpoint"));
		Assert.Equal(1, Mgr<CostumeMgr>().costumeDatas[1].holeNum);
		// A hole Animator under the girl's body has isSuccess set and sits at the spot's x and y.
		Assert.Contains(root.transform.Find("Valkyrie/Body").GetComponentsInChildren<Animator>(), a => a.GetBool("isSuccess") && (Vector2)a.transform.position == (Vector2)Spot(top));
	}

	[Fact]
	public void TimeUpOffersAContinueForLuckThatRestartsTheClockForTheSpotsLeftElseTheChallengeEnds()
	{
		Played();
		int price = Mgr<CostumeMgr>().idxResCostumes[1].priceContinue, limit = Mgr<CostumeMgr>().idxResCostumes[1].limitTime;
		// AddLuck adds its two arguments, so this gives exactly the continue price. The first
		// continue then brings luck to 0 and the second must go to the shop.
		Mgr<StatusMgr>().AddLuck(0, price);
		Challenge(1);
		Start();
		// One spot is found before time runs out, so the continue asks for correctNumMax - 1 spots
		// and greys the first snapshot.
		OpenAt(Spot(0));
		int sounds = AudioSource.played.Count;
		Await(PopupWindow.eType.Timeup);
		// Ten tick sounds before time up, then the time-up sound; the clock shows "0000" and the
		// colon turns to the red bound as colorTimeup.
		Assert.Equal(10, Since(sounds).Count(c => c == Row((int)IdxResCS.IdxRes_SoundCosGet.eID.seTimerCount)));
		Assert.Contains(Row((int)IdxResCS.IdxRes_SoundCosGet.eID.seTimeUp), Since(sounds));
		Assert.Equal("0000", Clock);
		Assert.Equal(new Color(1, 0, 0), timer.transform.Find("Coron").GetComponent<UISprite>().color);
		Assert.False(cursor.gameObject.activeSelf || pause.gameObject.activeSelf);

		Answer("Close");
		Await(PopupWindow.eType.Continue);
		// The continue popup shows its luck price after ラック.
		Assert.Contains("ラック" + price, Message);
		// A continue needs two Yes answers, one to the Continue popup and one to Continue2.
		Answer("Yes");
		Assert.Contains(Row((int)IdxResCS.IdxRes_SoundCosGet.eID.voContinue), Since(sounds));
		Await(PopupWindow.eType.Continue2);
		Answer("Yes");
		Assert.Equal(0, Mgr<StatusMgr>().luckNum);
		Await(PopupWindow.eType.TapToStart);
		Assert.Equal("コンティニュー", Popup.transform.Find("Window/Title").GetComponent<UILabel>().text);
		Assert.Contains((Mgr<CostumeMgr>().correctNumMax - 1) + "か所", Message);
		// The continue resets the clock to the full time limit.
		Assert.Equal(Shows(limit), Clock);
		Answer("Close");
		Assert.True(EngineHost.StepUntil(() => snapshot.activeSelf, 30));
		Assert.Equal(Color.gray, snapshot.transform.Find("ListRoot").GetComponentsInChildren<UISprite>()[0].color);
		// timer.enabled is taken as the sign that the clock runs again after the snapshots.
		Assert.True(EngineHost.StepUntil(() => timer.enabled, 600));

		// Again out of time and of luck: the shop is offered; declining it and the continue ends the challenge.
		Await(PopupWindow.eType.Timeup);
		Answer("Close");
		Await(PopupWindow.eType.Continue);
		Answer("Yes");
		Await(PopupWindow.eType.Continue2);
		Answer("Yes");
		// With no luck left, the second Yes leads to the shop offer. No there brings the continue
		// back, and No to that ends the challenge without the costume.
		Await(PopupWindow.eType.GotoShop);
		Answer("No");
		Await(PopupWindow.eType.Continue);
		sounds = AudioSource.played.Count;
		Answer("No");
		Assert.Contains(Row((int)IdxResCS.IdxRes_SoundCosGet.eID.voRetire), Since(sounds));
		Assert.True(EngineHost.StepUntil(() => Application.loadedLevelName == "PreviewCostume", 120));
		Assert.False(Mgr<CostumeMgr>().costumeDatas[1].isAcquired);
	}

	[Fact]
	public void ThePauseStopsTheClockAndOffersAHintForLuckOrTheShopAndAGiveUp()
	{
		Played();
		int price = Mgr<CostumeMgr>().idxResCostumes[1].priceHint;
		Challenge(1);
		Start();
		OpenAt(Spot(0));
		UICamera.Click(pause.gameObject);
		Await(PopupWindow.eType.Pause);
		Assert.Contains("ラック" + price, Message);
		string shown = Clock;
		EngineHost.Step(60);
		// While paused, 60 frames pass with no change to the clock digits.
		Assert.Equal(shown, Clock);

		// No luck: the shop; it opens and the pause comes back.
		UICamera.Click(Popup.transform.Find("Window/ButtonHint").gameObject);
		Await(PopupWindow.eType.GotoShop);
		Answer("Yes");
		Assert.Contains("PurchaseView", AppCCloud.shown);
		Await(PopupWindow.eType.Pause);
		EngineHost.Step(20);

		// With luck: the snapshots again, the found spot marked, then the clock runs on.
		Mgr<StatusMgr>().AddLuck(0, price);
		UICamera.Click(Popup.transform.Find("Window/ButtonHint").gameObject);
		Assert.Equal(0, Mgr<StatusMgr>().luckNum);
		Assert.True(EngineHost.StepUntil(() => snapshot.activeSelf, 60));
		UISprite found = snapshot.transform.Find("ListRoot").GetComponentsInChildren<UISprite>()[0];
		Assert.Equal(Color.gray, found.color);
		// The found spot's snapshot is greyed and carries one child, its mark.
		Assert.Equal(1, found.transform.childCount);
		Assert.True(EngineHost.StepUntil(() => timer.enabled, 600));
		EngineHost.Step(31);
		// Thirty-one frames after the clock restarts it shows a different time from when the pause
		// opened.
		Assert.NotEqual(shown, Clock);
		// The buttons rest while the next hole opens.
		OpenAt(Spot(1), 1);
		// One frame into opening a hole, both buttons are disabled.
		Assert.False(pause.isEnabled || share.isEnabled);
		EngineHost.Step(20);

		UICamera.Click(pause.gameObject);
		Await(PopupWindow.eType.Pause);
		// Yes in the pause popup gives up: the time-up popup opens with the give-up message and
		// closing it returns to PreviewCostume.
		Answer("Yes");
		Await(PopupWindow.eType.Timeup);
		Assert.Equal("チャレンジをやめました", Message);
		Answer("Close");
		Assert.True(EngineHost.StepUntil(() => Application.loadedLevelName == "PreviewCostume", 120));
	}

	[Fact]
	public void TheShareButtonPostsTheChallengeWithAScreenshotWhileTheClockWaits()
	{
		Played();
		Challenge(3);
		Start();
		UICamera.Click(share.gameObject);
		// The share press stops the clock and the input at once; both are back on after the post
		// is sent.
		Assert.False(timer.enabled);
		Assert.False(Mgr<InputMgr>().isEnable);
		Assert.True(EngineHost.StepUntil(() => Prime31.TwitterCombo.posts.Count > 0, 120));
		Prime31.TwitterCombo.Post post = Prime31.TwitterCombo.posts[0];
		Assert.Contains(Mgr<CostumeMgr>().idxResCostumes[3].costumeName, post.text);
		// The post's image is the file at PopupWindow's screenshot path.
		Assert.Equal(PopupWindow.GetScreenshotPath(), post.imagePath);
		Assert.True(EngineHost.StepUntil(() => timer.enabled, 60));
		Assert.True(Mgr<InputMgr>().isEnable);
	}

	[Fact]
	public void AnAcquiredCostumeIsPlayedHardOnceADayForAHardFeverWithoutTheNewCostumePopup()
	{
		Played();
		Mgr<CostumeMgr>().AcquireCostume(1);
		Challenge(1);
		IdxResCS.IdxRes_Costume costume = Mgr<CostumeMgr>().idxResCostumes[1];
		// An acquired costume is played with correctNumHard spots, one heart each.
		Assert.Equal(costume.correctNumHard, Lit.Length);
		Start();
		for (int i = 0; i < costume.correctNumHard; i++) OpenAt(Spot(i));
		GameObject master = SingletonMonoBehaviour<SSEffectMgr>.Instance.ssEffects[(int)SSEffectMgr.eEffectId.CosMaster2].gameObject;
		Assert.True(EngineHost.StepUntil(() => master.activeSelf, 300));
		Assert.True(EngineHost.StepUntil(() => Application.loadedLevelName == "PreviewHome", 300));
		// Winning the hard challenge goes home with no popup open and sets the hard fever flags.
		Assert.Null(Popup);
		Assert.True(Mgr<StaminaMgr>().isFeverModeHard && Mgr<StaminaMgr>().isFeverTrigger);
		Relaunch();
		Assert.Equal(DateTime.Today, Mgr<CostumeMgr>().costumeDatas[1].lastSuccessDate);
		// The success date saved is today, and the same costume's challenge cannot be played again
		// that day.
		Assert.False(Mgr<CostumeMgr>().IsPlayableChallenge(1));
	}

	[Fact]
	public void TwoFingersZoomTheGirlInAndOutWithinHerLimits()
	{
		Played();
		Challenge(1);
		Start();
		Transform girl = root.transform.Find("Valkyrie");
		void Fingers(TouchPhase phase, float spread)
		{
			// Two touches at height 500, centred on x = 320 (half the 640-pixel screen), spread
			// apart by the given distance.
			Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(320 - spread / 2, 500), phase = phase },
				new Touch { fingerId = 1, position = new Vector2(320 + spread / 2, 500), phase = phase });
			EngineHost.Step();
		}
		Fingers(TouchPhase.Began, 100);
		Assert.Equal(1f, girl.localScale.x);
		Fingers(TouchPhase.Moved, 150);
		// 150 / 100 gives 1.5.
		Assert.Equal(1.5f, girl.localScale.x, 3);
		Fingers(TouchPhase.Moved, 450);
		// Each move scales by the ratio to the previous spread: 1.5 × 450 / 150 = 4.5, held at the
		// upper limit 2.3.
		Assert.Equal(2.3f, girl.localScale.x, 3);
		Fingers(TouchPhase.Moved, 300);
		// The ratio is taken from the clamped scale: 2.3 × 300 / 450 ≈ 1.533.
		Assert.Equal(2.3f * 2 / 3, girl.localScale.x, 3);
		Fingers(TouchPhase.Moved, 50);
		// 1.533 × 50 / 300 ≈ 0.26, held at the lower limit 1.
		Assert.Equal(1f, girl.localScale.x, 3);
		Input.SetTouches();
		EngineHost.Step();
		// Lifting both fingers leaves the scale where it was.
		Assert.Equal(1f, girl.localScale.x, 3);
	}
}
