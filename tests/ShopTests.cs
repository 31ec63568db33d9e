/*
 * Drives the shop screen through its public click handlers and checks the popups, opened views,
 * status values and cloud files that result. Shop() builds a scene with a sound driver, a UI root
 * with a camera, the main view with its present-code root and osusume button, and an inactive
 * store view bound back to the main view. It keeps those objects in fields for the assertions.
 * Each test boots, may set config flags on KiiDataMgr.kiiData before Shop() runs, and then clicks.
 * The small helpers read popup parts by their path under "Window".
 */
using System;
using System.IO;
using System.Linq;
using IdxResCS;
using KiiCorp.Cloud.Storage;
using UnityEngine;
using Xunit;

/// <summary>The shop screen (ShopMainView, ShopBuyLuckView) and its present code popup, on the boot objects.</summary>
public class ShopTests : GameTest
{
	/// <summary>
	/// Shop() fills these each time it runs, so a second Shop() call after a Relaunch points them
	/// at the new scene's objects.
	/// </summary>
	GameObject presentCodeRoot, osusume;
	ShopBuyLuckView buyLuckView;

	StatusMgr Status { get { return Mgr<StatusMgr>(); } }

	/// <summary>What the shop scene holds that the paths touch: the sound, the interface root, the main view and the store view.</summary>
	ShopMainView Shop()
	{
		EngineHost.BeginScene();
		new GameObject("SoundDriver", typeof(SoundDriver));
		GameObject root = new GameObject("UI Root", typeof(UIRoot), typeof(UIPanel));
		new GameObject("Camera", typeof(Camera), typeof(UICamera)).transform.parent = root.transform;
		ShopMainView view = new GameObject("ShopMainView", typeof(ShopMainView)).GetComponent<ShopMainView>();
		view.transform.parent = root.transform;
		presentCodeRoot = new GameObject("PresentCode");
		osusume = new GameObject("Osusume", typeof(UIButton));
		// The chained assignment makes both the present-code root and the osusume object children
		// of the main view. The tests then find them shown or hidden according to the config flags
		// set before Shop() runs.
		presentCodeRoot.transform.parent = osusume.transform.parent = view.transform;
		view.goPresentCodeRoot = presentCodeRoot;
		EngineHost.Bind(view, "buttonOsusume", osusume.GetComponent<UIButton>());
		GameObject store = new GameObject("ShopBuyLuckView", typeof(ShopBuyLuckView));
		store.transform.parent = root.transform;
		// The store view starts inactive, so a test that switches it on is what triggers its
		// opening behaviour.
		store.SetActive(false);
		// Bind returns the store component it was given, which is kept for tests that show the
		// store view or call its handlers directly.
		buyLuckView = EngineHost.Bind(store.GetComponent<ShopBuyLuckView>(), "mainView", view);
		EngineHost.EndScene();
		// One frame after EndScene lets the new objects start up before any click.
		EngineHost.Step();
		return view;
	}

	/// <summary>
	/// Popup children are looked up under "Window", as in "Window/ButtonYes". A wrong path makes
	/// transform.Find return null, so the .gameObject access throws.
	/// </summary>
	static GameObject Find(PopupWindow popup, string path) { return popup.transform.Find("Window/" + path).gameObject; }
	static string Message(PopupWindow popup) { return Find(popup, "Message").GetComponent<UILabel>().text; }
	/// <summary>
	/// Returns the text of the first entry in the row with that id, so it can be compared with what
	/// a popup shows.
	/// </summary>
	static string Text(IdxRes_Text.eID id) { return new File<IdxRes_Text>("IdxRes/IdxRes_Text")[(int)id][0].text; }

	/// <summary>
	/// Works on whichever popup is open, so the present-code popup must already be showing. That
	/// popup stays open after the click, so one popup can take several codes in a row.
	/// </summary>
	static string EnterCode(string code)
	{
		PopupWindow popup = PopupWindow.instance;
		Find(popup, "Input").GetComponent<UIInput>().value = code;
		UICamera.Click(Find(popup, "ButtonYes"));
		return Message(popup);
	}

	[Fact]
	public void TheShopShowsItsButtonsByTheConfigAndBuysLuckInTheStoreAfterOneAgeQuestion()
	{
		Boot();
		KiiDataMgr.kiiData.presentCode = true;
		ShopMainView shop = Shop();
		// With presentCode on, the present-code root shows and the osusume button stays hidden.
		Assert.True(presentCodeRoot.activeSelf);
		Assert.False(osusume.activeSelf);

		shop.OnClickBuyLuck();
		PopupWindow age = PopupWindow.instance;
		Assert.Equal(PopupWindow.eType.AgeVerification, age.type);
		Assert.True(Find(age, "ButtonNo").activeSelf);
		// Yes on the age question opens the purchase view at once, and ten frames later the popup
		// is gone.
		UICamera.Click(Find(age, "ButtonYes"));
		Assert.Equal(new[] { "PurchaseView" }, AppCCloud.shown);
		EngineHost.Step(10);
		Assert.Null(PopupWindow.instance);

		// Once the age is confirmed, a second buy skips the question and only opens the purchase
		// view again. Neither click adds any luck, and the confirmation is read back after
		// Relaunch.
		shop.OnClickBuyLuck();
		Assert.Null(PopupWindow.instance);
		Assert.Equal(new[] { "PurchaseView", "PurchaseView" }, AppCCloud.shown);
		Assert.Equal(0, Status.luckNum);
		Relaunch();
		Assert.True(Status.isConfirmedAge);
	}

	[Fact]
	public void BuyingIsRefusedFrom1000LuckAndADeclinedAgeQuestionComesAgain()
	{
		Boot();
		ShopMainView shop = Shop();
		Assert.False(presentCodeRoot.activeSelf);
		// Adding AVAILABLE_BUY_LUCK_NUM to zero luck reaches the limit, so the buy click shows a
		// refusal popup with only its Close button.
		Status.AddLuck(0, StatusMgr.AVAILABLE_BUY_LUCK_NUM);
		shop.OnClickBuyLuck();
		PopupWindow refused = PopupWindow.instance;
		Assert.Equal("Window00_Text06", Find(refused, "Title").GetComponent<UISprite>().spriteName);
		Assert.StartsWith("ラックをこれ以上入手することが", Message(refused));
		Assert.Equal(new[] { false, false, true }, new[] { "ButtonYes", "ButtonNo", "ButtonClose" }.Select(b => Find(refused, b).activeSelf));
		UICamera.Click(Find(refused, "ButtonClose"));
		EngineHost.Step(10);

		// One below the limit the age question appears instead. No opens nothing and leaves the
		// age unconfirmed, so the next click asks again.
		Status.luckNum = StatusMgr.AVAILABLE_BUY_LUCK_NUM - 1;
		shop.OnClickBuyLuck();
		UICamera.Click(Find(PopupWindow.instance, "ButtonNo"));
		EngineHost.Step(10);
		Assert.Empty(AppCCloud.shown);
		Assert.False(Status.isConfirmedAge);
		shop.OnClickBuyLuck();
		Assert.Equal(PopupWindow.eType.AgeVerification, PopupWindow.instance.type);
	}

	[Fact]
	public void TheStoreViewOpensThePurchaseViewOrWithoutNetworkAlertsAndGoesBack()
	{
		Boot();
		ShopMainView shop = Shop();
		// With the network available, showing the store view opens the purchase view and the store
		// stays visible.
		shop.gameObject.SetActive(false);
		buyLuckView.gameObject.SetActive(true);
		EngineHost.Step();
		Assert.Equal(new[] { "PurchaseView" }, AppCCloud.shown);
		Assert.True(buyLuckView.gameObject.activeSelf);

		// The variable is set before Restart and Boot so that the new run starts without a
		// network. The finally block clears it even if a step throws, so it cannot leak into other
		// tests.
		Environment.SetEnvironmentVariable("GAME_NETWORK", "off");
		try {
			EngineHost.Restart();
			Boot();
			shop = Shop();
			shop.gameObject.SetActive(false);
			buyLuckView.gameObject.SetActive(true);
			EngineHost.Step();
		}
		finally { Environment.SetEnvironmentVariable("GAME_NETWORK", null); }
		// Without a network the store shows a close-only alert, opens nothing, hides itself and
		// shows the main view again.
		Assert.Equal(new[] { "Alert: 通信エラー / ネットワークに接続されていません。 [閉じる]" }, EtceteraAndroid.shown);
		Assert.Empty(AppCCloud.shown);
		Assert.False(buyLuckView.gameObject.activeSelf);
		Assert.True(shop.gameObject.activeSelf);
	}

	[Fact]
	public void FreeLuckPostsTheTapsToTheLeaderboardAndTheOtherButtonsOpenTextsPagesAndAds()
	{
		Boot();
		KiiDataMgr.kiiData.ad_wall = true;
		ShopMainView shop = Shop();
		Assert.True(osusume.activeSelf);
		// Free luck posts the three counted taps with the leaderboard entry and resets the tap
		// count to zero. Osusume then opens the gamers view and the ad view, in that order.
		for (int i = 0; i < 3; i++) Mgr<StaminaMgr>().AddTapCount();
		shop.OnClickFreeLuck();
		shop.OnClickOsusume();
		Assert.Equal(new[] { "LeaderBoard 1086 3", "GamersView", "AdView" }, AppCCloud.shown);
		Assert.Equal(0, Mgr<StaminaMgr>().getTapCount());

		// The handlers on both views show PolicyData01 in a large-text popup that has a Close
		// button.
		shop.OnClickShikin();
		Assert.Equal(PopupWindow.eType.LargeText, PopupWindow.instance.type);
		Assert.Equal(Text(IdxRes_Text.eID.PolicyData01), Message(PopupWindow.instance));
		Assert.True(Find(PopupWindow.instance, "ButtonClose").activeSelf);
		buyLuckView.OnClickShikin();
		Assert.Equal(Text(IdxRes_Text.eID.PolicyData01), Message(PopupWindow.instance));
		shop.OnClickTokushouhou();
		Assert.Equal(new[] { GameDefine.TOKUSHOUHOU_URL }, Application.openedURLs);
	}

	[Fact]
	public void APresentCodeGrantsItsLuckOnceAndIsSentToTheCloud()
	{
		// LoggedIn is used instead of Boot because a redeemed code is stored under the current
		// user's folder in the cloud directory.
		LoggedIn();
		KiiDataMgr.kiiData.presentCode = true;
		Shop().OnClickPresentCode();
		Assert.Equal(PopupWindow.eType.PresentCode, PopupWindow.instance.type);
		// A valid code adds 10 luck and hides Yes, so the same popup cannot send the code twice.
		Assert.Equal("ラックを10個獲得しました", EnterCode("WELCOME2024"));
		Assert.False(Find(PopupWindow.instance, "ButtonYes").activeSelf);
		Assert.Equal(10, Status.luckNum);
		// The PresentCode bucket holds exactly one object file, and its JSON sets the code to
		// true.
		string bucket = Path.Combine(cloud, "users", KiiUser.CurrentUser.ID, "buckets", "PresentCode", "objects");
		Assert.Contains("\"WELCOME2024\": true", File.ReadAllText(Assert.Single(Directory.GetFiles(bucket))));

		EngineHost.Step();
		// After a Relaunch the luck is still 10, and the same code is refused as already used
		// without changing the luck.
		Relaunch();
		Assert.Equal(10, Status.luckNum);
		Shop().OnClickPresentCode();
		Assert.Equal("このコードは使用済みです。", EnterCode("WELCOME2024"));
		Assert.Equal(10, Status.luckNum);
	}

	[Fact]
	public void AnEmptyAnUnknownOrADisabledCodeIsRefusedWithItsOwnMessage()
	{
		Boot();
		Shop().OnClickPresentCode();
		// An empty code and an unknown one get different messages, and BETATEST gets the
		// unknown-code message. Yes stays visible so another code can be tried, and no luck is
		// granted.
		Assert.Equal("コードが入力されていません。", EnterCode(""));
		Assert.Equal("コードが正しくありません。", EnterCode("NOSUCHCODE"));
		Assert.Equal("コードが正しくありません。", EnterCode("BETATEST"));
		Assert.True(Find(PopupWindow.instance, "ButtonYes").activeSelf);
		Assert.Equal(0, Status.luckNum);
	}
}
