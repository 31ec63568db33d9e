/*
 * On start it checks the network. With no connection it shows an alert and returns to the shop
 * main view; otherwise it opens the purchase view. Its other handlers show the legal-text popup
 * and go back.
 */
using UnityEngine;

public class ShopBuyLuckView : MonoBehaviour
{
	[SerializeField]
	ShopMainView mainView;

	readonly Vector3 DEFAULT_POS	= new Vector3( 0.0f, 0.0f );
	readonly float OFSET_Y			= -150.0f;

	void Start()
	{
		NetworkReachability reacha = Application.internetReachability;
		if(reacha == NetworkReachability.NotReachable){

			EtceteraAndroid.showAlert( "通信エラー", "ネットワークに接続されていません。", "閉じる" );
			OnClickBackButton();
		}else{
			Debug.Log(@"AppCStore");
			GameMgr.appCCloud.Purchase.OpenPurchaseView();
		}
	}
	
	public void OnClickShikin()
	{
		// Passes a null parent, unlike ShopMainView's copy of this handler, which attaches to its
		// panel.
		PopupWindow popup = PopupWindow.Instantiate( PopupWindow.eType.LargeText, null );
		popup.InitializeLargeText( IdxResCS.IdxRes_Text.eID.PolicyData01 );
	}

	public void OnClickBackButton()
	{
		gameObject.SetActive( false );
		mainView.gameObject.SetActive( true );
	}
}
