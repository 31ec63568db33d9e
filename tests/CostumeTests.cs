/*
 * Builds the costume screen's objects by hand on top of the booted managers and drives them with
 * clicks, checking the previewed girl sprite, the challenge, option and detail buttons, popups,
 * sounds and what survives a relaunch. List must run after Boot or Played: it opens a scene, binds
 * the item prefab, buttons and ValkyrieObj into the list's fields by name, and steps one frame so
 * the list has built its items. Those items are named CosButton plus a two-digit id, which Item
 * looks up. Girl, Masked, Played(row, since), Message and Answer read or press what those objects
 * produced, so they work only after List.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The costume list (PreviewCostume) and the detail view (PreviewDetail) on the boot objects.</summary>
public class CostumeTests : GameTest
{
	/// <summary>
	/// Set by List and replaced each time it runs, so a test that comes back to the screen reads
	/// the new scene's objects.
	/// </summary>
	CostumeScrollList list;
	UIButton challenge, option, detail;
	GameObject girlParent;

	static GameObject UiRoot()
	{
		// One bare GameObject per type, named after it, for the sound, BGM and input objects the
		// screen code finds.
		foreach (Type t in new[] { typeof(SoundDriver), typeof(BgmPlayer), typeof(InputMgr) }) new GameObject(t.Name, t);
		GameObject root = new GameObject("UI Root", typeof(UIRoot), typeof(UIPanel));
		Child(root, "Camera", typeof(Camera), typeof(UICamera));
		return root;
	}

	ValkyrieObj Valkyrie(GameObject root)
	{
		ValkyrieObj valkyrie = Child(root, "Valkyrie", typeof(ValkyrieObj)).GetComponent<ValkyrieObj>();
		// girlParent is kept so Girl and Masked can search under it for the sprite ValkyrieObj
		// puts there.
		girlParent = Child(Child(valkyrie.gameObject, "Body"), "Girl");
		EngineHost.Bind(valkyrie, "girlSpriteParent", girlParent);
		// The particle field takes an array; a single ParticleSystem fills it.
		EngineHost.Bind(valkyrie, "particleCosChange", new[] { Child(root, "CosChange", typeof(ParticleSystem)).GetComponent<ParticleSystem>() });
		return valkyrie;
	}

	/// <summary>The objects the costume scene holds, as its scene file would; the boot objects came first.</summary>
	void List()
	{
		// Everything until EndScene is created as one scene; the Step after it runs the first
		// frame before any test reads the list.
		EngineHost.BeginScene();
		GameObject root = UiRoot();
		ValkyrieObj valkyrie = Valkyrie(root);
		GameObject scroll = Child(root, "List", typeof(UIScrollView), typeof(CostumeScrollList));
		list = scroll.GetComponent<CostumeScrollList>();
		GameObject item = Child(scroll, "Item", typeof(UIButton), typeof(UIDragScrollView), typeof(CostumeScrollObj));
		CostumeScrollObj obj = item.GetComponent<CostumeScrollObj>();
		// Each item's click reaches OnClickButton on its own CostumeScrollObj through this
		// delegate.
		item.GetComponent<UIButton>().onClick.Add(new EventDelegate { target = obj, methodName = "OnClickButton" });
		GameObject art = Child(item, "Art", typeof(TweenPosition));
		art.GetComponent<TweenPosition>().enabled = false;
		EngineHost.Bind(obj, "goEquipped", Child(art, "Equipped"));
		EngineHost.Bind(obj, "sprName", Child(art, "Name", typeof(UISprite)).GetComponent<UISprite>());
		EngineHost.Bind(obj, "sprIcon", Child(art, "Icon", typeof(UISprite)).GetComponent<UISprite>());
		// The DP price is drawn by a four-digit NumberSprites counter.
		EngineHost.Bind(obj, "dpNumber", Number(art, "Dp", 4));
		EngineHost.Bind(list, "prefabItem", item);
		EngineHost.Bind(list, "uiButtonChangeCos", challenge = Button(root, "Challenge", list, "OnClickOpenCostume"));
		EngineHost.Bind(list, "uiButtonChangeOpt", option = Button(root, "Option", list, "OnClickChangeOption"));
		EngineHost.Bind(list, "uiButtonDetail", detail = Button(root, "Detail", list, "OnClickDetailButton"));
		EngineHost.Bind(list, "valkyrieObj", valkyrie);
		// CostumeMain gets the same challenge button the list holds.
		EngineHost.Bind(Child(root, "CostumeMain", typeof(CostumeMain)).GetComponent<CostumeMain>(), "buttonChallenge", challenge);
		EngineHost.EndScene();
		EngineHost.Step();
	}

	/// <summary>A player who has been through the costume screen's tutorials.</summary>
	void Played(params TutorialMgr.eFlags[] more)
	{
		// These four flags mark the prologue and the costume tutorials as seen, so List opens
		// without the first-visit popup; extra flags are appended after them.
		Boot(new[] { TutorialMgr.eFlags.HomePrologue, TutorialMgr.eFlags.HomeToCostume, TutorialMgr.eFlags.CostumeFirst, TutorialMgr.eFlags.CostumeAfterGet }.Concat(more).ToArray());
	}

	/// <summary>
	/// Example: id 3 finds the child CosButton03; the result is null if the list has not built that
	/// item.
	/// </summary>
	Transform Item(int id) { return list.transform.Find("CosButton" + id.ToString("D2")); }
	GirlSprite Girl { get { return girlParent.GetComponentInChildren<GirlSprite>(); } }
	/// <summary>
	/// The sprite counts as masked when a child named Cos, the worn id in two digits and _Shadow
	/// exists, such as Cos02_Shadow for costume 2.
	/// </summary>
	bool Masked { get { return girlParent.transform.Find("Cos" + Girl.costumeId.ToString("D2") + "_Shadow") != null; } }
	/// <summary>
	/// Maps a menu sound id to the clip name of its first entry in the sound index, so played clips
	/// can be compared by name.
	/// </summary>
	static string Row(int id) { return new IdxResCS.File<IdxResCS.IdxRes_SoundData>("IdxRes/IdxRes_SoundMenu")[id][0].audio; }
	/// <summary>
	/// Only sounds played after the given count are checked, so those from booting or building the
	/// screen do not count.
	/// </summary>
	static bool Played(int row, int since) { return AudioSource.played.Skip(since).Any(p => p.clip == Row(row)); }
	static string Message { get { return PopupWindow.instance.transform.Find("Window/Message").GetComponent<UILabel>().text; } }
	/// <summary>
	/// Clicks the popup child Window/Button plus the suffix, such as ButtonYes or ButtonClose.
	/// </summary>
	static void Answer(string button) { UICamera.Click(PopupWindow.instance.transform.Find("Window/Button" + button).gameObject); }

	[Fact]
	public void PickingACostumePreviewsItAndItsChallengeIsEnteredForItsPrice()
	{
		Played();
		IdxResCS.IdxRes_Costume costume = Mgr<CostumeMgr>().idxResCostumes[2];
		// Five more DP than costume 2's price, so exactly 5 must be left after paying.
		Mgr<StatusMgr>().AddDp(costume.price + 5);
		List();
		Assert.True(Item(0).Find("Art/Equipped").gameObject.activeSelf);
		Assert.Equal("CosName_Text00", Item(0).Find("Art/Name").GetComponent<UISprite>().spriteName);
		// An unacquired costume's name shows one CosName_TextQue sprite per character of its name.
		Assert.Equal(costume.costumeName.Length, Item(2).Find("Art").GetComponentsInChildren<UISprite>().Count(s => s.spriteName == "CosName_TextQue"));
		Assert.Equal(0, Girl.costumeId);

		// An unacquired costume is only previewed, under its shadow; the button opens its challenge.
		int sounds = AudioSource.played.Count;
		UICamera.Click(Item(2).gameObject);
		Assert.Equal(2, Girl.costumeId);
		Assert.True(Masked);
		Assert.True(Played((int)IdxResCS.IdxRes_SoundMenu.eID.seCosChange, sounds));
		Assert.True(Item(0).Find("Art/Equipped").gameObject.activeSelf);
		Assert.Equal("Button00_Open_Off", challenge.normalSprite);
		Assert.True(challenge.isEnabled);
		Assert.False(detail.gameObject.activeSelf);

		UICamera.Click(challenge.gameObject);
		Assert.Equal(PopupWindow.eType.GotoCostumeGet, PopupWindow.instance.type);
		Assert.Contains(costume.price.ToString(), Message);
		Assert.Contains(costume.costumeName, Message);
		Answer("Yes");
		// The price is taken at once and input stays disabled until the challenge scene loads,
		// within 60 frames.
		Assert.Equal(5, Mgr<StatusMgr>().dpNum);
		Assert.False(Mgr<InputMgr>().isEnable);
		Assert.True(EngineHost.StepUntil(() => Application.loadedLevelName == "PreviewCostumeGet", 60));
		// The challenge costume is held only in costumeIdAct; after a relaunch the worn costume is
		// still 0 and the DP stays spent.
		Assert.Equal(2, Mgr<CostumeMgr>().costumeIdAct);
		Relaunch();
		Assert.Equal(5, Mgr<StatusMgr>().dpNum);
		Assert.Equal(0, Mgr<CostumeMgr>().costumeId);
	}

	[Fact]
	public void AnAcquiredCostumeIsWornAtOnceAndAfterTheEndingTheEverydayOneChangesItsOption()
	{
		Played();
		// Costume 1 is acquired before the list is built, so its item is shown as owned.
		Mgr<CostumeMgr>().AcquireCostume(1);
		List();
		// Before the ending flag the option button is hidden.
		Assert.False(option.gameObject.activeSelf);
		int sounds = AudioSource.played.Count;
		UICamera.Click(Item(1).gameObject);
		Assert.Equal(1, Girl.costumeId);
		Assert.False(Masked);
		// Wearing an owned costume plays the voice clip, where a preview plays the sound-effect
		// clip.
		Assert.True(Played((int)IdxResCS.IdxRes_SoundMenu.eID.voCosChange, sounds));
		Assert.True(Item(1).Find("Art/Equipped").gameObject.activeSelf);
		// The Equipped marker moves from item 0 to the newly worn item.
		Assert.False(Item(0).Find("Art/Equipped").gameObject.activeSelf);
		Assert.True(detail.gameObject.activeSelf);
		// Its challenge is the hard one, for its hard price: out of reach with no DP.
		Assert.Equal("Button00_DPGet0_Off", challenge.normalSprite);
		Assert.False(challenge.isEnabled);

		// After the ending the everyday costume has options; they go round and the worn one is kept.
		Mgr<TutorialMgr>().SetFlag(TutorialMgr.eFlags.Ending);
		UICamera.Click(Item(0).gameObject);
		Assert.True(option.gameObject.activeSelf);
		Assert.Equal("Sprite_Cos00_S0(Clone)", Girl.name);
		// From S0, two presses give S2 and two more give S1, so three options go round in the
		// order S0, S1, S2.
		UICamera.Click(option.gameObject);
		UICamera.Click(option.gameObject);
		Assert.Equal("Sprite_Cos00_S2(Clone)", Girl.name);
		UICamera.Click(option.gameObject);
		UICamera.Click(option.gameObject);
		Assert.Equal("Sprite_Cos00_S1(Clone)", Girl.name);
		EngineHost.Step();
		Relaunch();
		// After the relaunch costume 0 with option 1, the S1 sprite worn last, is what was kept.
		Assert.Equal(0, Mgr<CostumeMgr>().costumeId);
		Assert.Equal(1, Mgr<CostumeMgr>().optionId);
	}

	[Fact]
	public void TheDetailViewShowsTheCostumeHidesItsButtonsWhenLeftAloneAndGoesBackToIt()
	{
		Played();
		Mgr<CostumeMgr>().AcquireCostume(3);
		List();
		UICamera.Click(Item(3).gameObject);
		UICamera.Click(detail.gameObject);
		// The detail button loads PreviewDetail within three frames; its objects are then built by
		// hand as that scene holds them.
		Assert.True(EngineHost.StepUntil(() => Application.loadedLevelName == "PreviewDetail", 3));

		EngineHost.BeginScene();
		GameObject root = UiRoot();
		GameObject view = Child(root, "Detail", typeof(DetailUI));
		GameObject header = Child(root, "Header"), back = Child(header, "Back", typeof(UIButton));
		back.GetComponent<UIButton>().onClick.Add(new EventDelegate { target = view.GetComponent<DetailUI>(), methodName = "OnClickBack" });
		EngineHost.Bind(view.GetComponent<DetailUI>(), "valkyrieObj", Valkyrie(root));
		// The header and footer are the objects that hide while the view is left alone.
		EngineHost.Bind(view.GetComponent<DetailUI>(), "noTouchObjs", new[] { header, Child(root, "Footer") });
		GameObject title = Child(root, "Title", typeof(DetailTitleObj));
		Child(title, "Name", typeof(UISprite));
		EngineHost.EndScene();
		EngineHost.Step();
		Assert.Equal(3, Girl.costumeId);
		Assert.Equal("CosName_Text03", title.GetComponentInChildren<UISprite>().spriteName);
		// Entering the detail view hides the banner ad.
		Assert.Equal("hide banner 0", AdfurikunUtility.shown.Last());

		// Steps one or two frames past five seconds of frames, by which time the header is hidden.
		EngineHost.Step((int)(5 / EngineHost.FrameTime) + 2);
		Assert.False(header.activeSelf);
		// A press and release on the view brings the header back.
		UICamera.Press(view, true);
		EngineHost.Step();
		UICamera.Press(view, false);
		Assert.True(header.activeSelf);
		UICamera.Click(back);
		Assert.Equal("show banner 0", AdfurikunUtility.shown.Last());
		Assert.True(EngineHost.StepUntil(() => Application.loadedLevelName == "PreviewCostume", 3));
		List();
		// Back in the list, costume 3 is still selected and worn.
		Assert.True(Item(3).GetComponent<CostumeScrollObj>().isSelected);
		Assert.Equal(3, Girl.costumeId);
	}

	[Fact]
	public void ACostumeClearedTodayIsPlayableAgainForLuckOrTheShopOpens()
	{
		Played();
		Mgr<CostumeMgr>().AcquireCostume(1);
		// A success dated today makes costume 1's challenge unplayable and gives the button the
		// DPGet1 sprite.
		Mgr<CostumeMgr>().costumeDatas[1].lastSuccessDate = DateTime.Today;
		// DP equal to the hard price, so DP is not what blocks the challenge.
		Mgr<StatusMgr>().AddDp(Mgr<CostumeMgr>().idxResCostumes[1].priceHard);
		int price = Mgr<CostumeMgr>().idxResCostumes[1].priceResetChallengeTime;
		List();
		UICamera.Click(Item(1).gameObject);
		Assert.Equal("Button00_DPGet1_Off", challenge.normalSprite);
		Assert.False(Mgr<CostumeMgr>().IsPlayableChallenge(1));

		// Short of luck, the shop follows the reset popup.
		UICamera.Click(challenge.gameObject);
		Assert.Equal(PopupWindow.eType.ResetCostumeGet, PopupWindow.instance.type);
		// The reset popup's message carries the luck reset price.
		Assert.Contains("ラック" + price, Message);
		Answer("Yes");
		EngineHost.Step(20);
		Assert.Equal(PopupWindow.eType.GotoShop, PopupWindow.instance.type);
		Answer("Yes");
		// Answering yes to the shop popup opens the purchase view.
		Assert.Contains("PurchaseView", AppCCloud.shown);
		EngineHost.Step(20);

		// One luck more than the reset price leaves exactly 1 after paying.
		Mgr<StatusMgr>().AddLuck(0, price + 1);
		UICamera.Click(challenge.gameObject);
		Answer("Yes");
		Assert.Equal(1, Mgr<StatusMgr>().luckNum);
		Assert.Equal("Button00_DPGet0_Off", challenge.normalSprite);
		Assert.True(challenge.isEnabled);
		EngineHost.Step();
		Relaunch();
		// The reset outlives a relaunch: the challenge stays playable and luck stays 1.
		Assert.True(Mgr<CostumeMgr>().IsPlayableChallenge(1));
		Assert.Equal(1, Mgr<StatusMgr>().luckNum);
	}

	[Fact]
	public void TheFirstVisitTeachesTheScreenOffersOnlyTheSailorSuitAndThenPointsAtItsChallenge()
	{
		// Only the prologue and the way to the costume screen are seen, so List opens on the
		// first-visit tutorial.
		Boot(TutorialMgr.eFlags.HomePrologue, TutorialMgr.eFlags.HomeToCostume);
		Mgr<StatusMgr>().AddDp(100);
		List();
		Assert.Equal(PopupWindow.eType.Tutorial, PopupWindow.instance.type);
		Assert.Equal("Tutorial4-1", PopupWindow.instance.transform.Find("Window/Sprite").GetComponent<UI2DSprite>().sprite2D.name);
		// Costume 1 is preselected and worn and is the only enabled item; 0, 2 and 7 are disabled.
		Assert.Equal(1, Girl.costumeId);
		Assert.True(Item(1).GetComponent<CostumeScrollObj>().isSelected);
		Assert.True(Item(1).GetComponent<UIButton>().isEnabled);
		Assert.All(new[] { 0, 2, 7 }, i => Assert.False(Item(i).GetComponent<UIButton>().isEnabled));
		// A disabled item's icon is greyed to 0.3 in each channel.
		Assert.Equal(new Color(0.3f, 0.3f, 0.3f), Item(2).Find("Art/Icon").GetComponent<UISprite>().color);
		// The price the player cannot pay shows red.
		Assert.Equal(new Color(254 / 256f, 50 / 256f, 50 / 256f), Item(1).Find("Art/Dp").GetComponentInChildren<UISprite>().color);
		// The challenge stays disabled and no tutorial arrow exists while the popup is up.
		Assert.False(challenge.isEnabled);
		Assert.Null(TutorialArrowObj.instance);

		Answer("Close");
		EngineHost.Step(20);
		Assert.Null(PopupWindow.instance);
		// Once the popup has closed, the arrow is parented to the challenge button.
		Assert.Same(challenge.transform, TutorialArrowObj.instance.transform.parent);
		Relaunch();
		// CostumeFirst is saved as finished and survives the relaunch.
		Assert.True(Mgr<TutorialMgr>().IsFinished(TutorialMgr.eFlags.CostumeFirst));
	}
}
