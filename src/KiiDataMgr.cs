/*
 * Persistent singleton that holds server-side configuration in a static KiiData record. It makes
 * two asynchronous Kii Cloud calls: one reads a store price into that record, the other stores a
 * present code for the current user. Its Awake also triggers GameMgr's one-time initialization, so
 * both startup paths lead into the same guarded routine.
 */
using UnityEngine;
using System;
using KiiCorp.Cloud.Storage;

public class KiiDataMgr : SingletonMonoBehaviour<KiiDataMgr> {
	public IdxResCS.IdxRes_ShopCatalog[] idxResCatalog;

	[NonSerialized]
	public static KiiData kiiData = null;

	public bool isInitialized{get;private set;}

	public class KiiData{
		public string version;

		public bool presentCode;

		public bool announce;

		/// <summary> 価格取得にはバージョンが一致していなければならない(古いストア情報を取得する可能性があるため) </summary>
		public string packPrice;

		/// <summary> アドウォールの表示フラグ </summary>
		public bool ad_wall;
		/// <summary> アドアイコンの表示フラグ </summary>
		public bool ad_icon;
		/// <summary> アドポップアップの表示フラグ </summary>
		public bool ad_popup;
		/// <summary> アドアプリバドールの表示フラグ </summary>
		public bool ad_appvador;

		// iOS審査中のみ利用するためのバージョン
		public string reviewversion;
		/// <summary>
		/// Every flag starts false and every string empty, so readers see ads off and no price
		/// until values are assigned.
		/// </summary>
		public KiiData(){
			version = string.Empty;
			presentCode = false;
			packPrice = string.Empty;
			announce = false;

			ad_wall = false;
			ad_icon = false;
			ad_popup = false;
			ad_appvador = false;

			reviewversion = string.Empty;
		}
	};

	protected override void Awake() {
		if (CheckInstance()) {
			// 消えないように
			DontDestroyOnLoad(gameObject);
			if (!isInitialized) {
				Initialize();
			}
            // Calls GameMgr's guarded initializer, which does nothing if GameMgr already ran it.
            SingletonMonoBehaviour<GameMgr>.Instance.Initialize();
		}
	}

	void Initialize() {
		kiiData = new KiiData ();
		isInitialized = true;
	}

	public static void getShopPrice(){
		// Does nothing without a logged-in Kii user.
		if (KiiCorp.Cloud.Storage.KiiUser.CurrentUser != null) {

			System.Uri uri = new System.Uri("kiicloud://buckets/DokiCosConfig/objects/StoreData_iOS");
			
			KiiObject obj = KiiObject.CreateByUri(uri);
			
			obj.Refresh(
				(KiiObject refreshedObj, Exception e)=>{
					if (e != null) {
				Debug.Log("Data Get Execution failed : " + e.ToString());
			} else {

				// Runs in the asynchronous callback, so packPrice stays unchanged until the
				// refresh succeeds; on failure the error is only logged.
				kiiData.packPrice = (string)obj["price"];
					
				Debug.Log(kiiData.packPrice);
			}
			});
			
		}
	}

	// プレゼントコードのデータをKiiに送る
	public static void setPresentCode(string code){
		// A logged-in user is required here, since the bucket is taken from the current user.
		KiiUser user = KiiCorp.Cloud.Storage.KiiUser.CurrentUser;

		KiiBucket bucket = user.Bucket ("PresentCode");

		KiiObject obj = bucket.NewKiiObject();
		// Each call creates a new object whose field name is the code itself, with the value true.
		// The save result is only logged.
		obj [code] = true;
		obj.Save((KiiCorp.Cloud.Storage.KiiObject refreshedObj, Exception e)=>{
			if (e != null)
			{
				Debug.LogError("Failed to save PresentCode" + e.ToString());
			} else {
				Debug.Log("PresentCode sent");
			}
		});
	}
}
