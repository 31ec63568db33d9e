/*
 * First shop page. Start finds the parent UIPanel for popups. It shows the present-code entry and
 * the recommended-apps button only when the matching KiiDataMgr flags are set. Buying passes
 * through checks in StatusMgr before the purchase view opens, and the other buttons open popups, a
 * leaderboard view or a URL.
 */
using UnityEngine;

/// <summary>
/// ショップに関する最初のページ
/// </summary>
public class ShopMainView : MonoBehaviour
{
	public UIButton buttonLuckDetail;
	public UIButton buttonBuyLuck;
	public UIButton buttonFreeLuck;
	public UIButton buttonPresentCode;
	public UIButton buttonShikin;
	public UIButton buttonTokushouhou;
	
	[SerializeField]
	UIButton		buttonOsusume;

	public ShopBuyLuckView		buyLuckView;

	UIPanel	uiPanel;

	/// <summary>
	/// プレゼントコードを入力するゲームオブジェクト
	/// </summary>
	public GameObject goPresentCodeRoot;

	void Start()
	{
		if( !uiPanel ) {
			uiPanel	= transform.GetComponentInParent<UIPanel>();
		}

		goPresentCodeRoot.SetActive( KiiDataMgr.kiiData.presentCode );
		buttonOsusume.gameObject.SetActive( KiiDataMgr.kiiData.ad_wall );
	}

	void Update()
	{
	}

	/// <summary>
	/// ラック情報クリック
	/// </summary>
	public void OnClickLuckDetail()
	{
	}
	
	/// <summary>
	/// ラック購入クリック
	/// </summary>
	public void OnClickBuyLuck()
	{
		PopupWindow popup = null;

		// Checks run in order. A player who cannot hold more luck is refused even if age is
		// unconfirmed. An unconfirmed age shows the verification popup, which calls
		// GotoBuyLuckView with the user's answer.
		if( !SingletonMonoBehaviour<StatusMgr>.Instance.isAvailableBuyLuck )
		{
			// 購入できない
			string message	= "ラックをこれ以上入手することが\nできません。\n\nお手持ちのラックを使用してから、\n改めてお求めください。\n";
			popup = PopupWindow.Instantiate( PopupWindow.eType.Simple, uiPanel );
			popup.InitializeSimple( "Window00_Text06", message );
		}
		else if( !SingletonMonoBehaviour<StatusMgr>.Instance.isConfirmedAge )
		{
			// 年齢確認してない場合
			popup = PopupWindow.Instantiate( PopupWindow.eType.AgeVerification, uiPanel );
			popup.InitializeAgeVerification( GotoBuyLuckView );
		} 
		else
		{
			GotoBuyLuckView( true );
		}
	}

	/// <summary>
	/// ラック購入画面へ遷移処理
	/// </summary>
	public void GotoBuyLuckView( bool isYes )
	{
		// A false answer from the age popup leaves the shop as it is. The direct path in
		// OnClickBuyLuck passes true.
		if( isYes ) {
			GameMgr.appCCloud.Purchase.OpenPurchaseView();
		}
	}
	
	/// <summary>
	/// ラック獲得クリック
	/// </summary>
	public void OnClickFreeLuck()
	{
				// Submits the stored tap count to leaderboard 1086, then clears it so the same
				// taps are not sent twice, before opening the gamers view.
				GameMgr.appCCloud.Gamers.SetLeaderBoard(	1086, SingletonMonoBehaviour<StaminaMgr>.Instance.getTapCount() );// Android
				SingletonMonoBehaviour<StaminaMgr>.Instance.clearTapCount();

				GameMgr.appCCloud.Gamers.OpenGamersView();
	}

	/// <summary>
	/// プレゼントコードクリック
	/// </summary>
	public void OnClickPresentCode()
	{
		PopupWindow popup = PopupWindow.Instantiate( PopupWindow.eType.PresentCode, uiPanel );
		popup.InitializePresentCode();
	}
	
	/// <summary>
	/// 資金決済法に基づく表記クリック
	/// </summary>
	public void OnClickShikin()
	{
		PopupWindow popup = PopupWindow.Instantiate( PopupWindow.eType.LargeText, uiPanel );
		popup.InitializeLargeText( IdxResCS.IdxRes_Text.eID.PolicyData01 );
	}
	
	/// <summary>
	/// 特定商法に基づく表記クリック
	/// </summary>
	public void OnClickTokushouhou()
	{
		Application.OpenURL( GameDefine.TOKUSHOUHOU_URL );
	}

	// おすすめアプリ
	public void OnClickOsusume()
	{
		// The flag is checked here as well as in Start, where it sets whether the button shows.
		if (KiiDataMgr.kiiData.ad_wall) {
			SoundDriver.PlaySe( (int)IdxResCS.IdxRes_SoundMenu.eID.ButtonOk, true );
			GameMgr.appCCloud.Ad.OpenAdView();
		}
	}
}
