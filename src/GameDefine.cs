/*
 * Holds app-wide constants: ad and store identifiers, the interstitial display interval, in-app
 * product IDs for the luck item on each platform, store and information page addresses, and a
 * platform flag.
 */
using UnityEngine;

public class GameDefine
{
	// アプリバージョン
	public static readonly string APP_VERSION = "1.0.4";

	/// <summary>
	/// A placeholder identifier that has to be replaced with the real one before release.
	/// </summary>
	public static readonly string IOS_GAMEFEAT_ID = "YOUR_GAMEFEAT_ID";

	// アプリのiOS用ID
	public static readonly string IOS_APPID = "YOUR_IOS_APP_ID";

	// インタースティシャル広告(ポップアップ)出現間隔（出現するパターンの数）
	public static readonly int POPUP_AD_DISP_COUNT = 2;

	// ロシアンルーレットのプロダクトID
	public static string[] PID_Luck_android = { "meltatec_dokicos_luck000", "meltatec_dokicos_luck001", "meltatec_dokicos_luck002", "meltatec_dokicos_luck003", "meltatec_dokicos_luck004",};
	/// <summary>
	/// Lists the same five product IDs as the Android array, in the same order, so an index picks
	/// the same item on both platforms.
	/// </summary>
	public static string[] PID_Luck_ios = { "meltatec_dokicos_luck000", "meltatec_dokicos_luck001", "meltatec_dokicos_luck002", "meltatec_dokicos_luck003", "meltatec_dokicos_luck004",};

	/// <summary>
	/// Store page used on iOS; the Android entry below serves the same purpose on that platform.
	/// </summary>
	public static readonly string STORE_URL_IOS = "itms-apps://itunes.apple.com/app/idYOUR_IOS_APP_ID";
	public static readonly string STORE_URL_ANDROID = "https://play.google.com/store/apps/details?id=com.example.dokicos";

	// お知らせ
	public static readonly string ANNOUNCE_URL = "http://app-maker.example/official/announce";
	// 特商法
	public static readonly string TOKUSHOUHOU_URL = "http://app-maker.example/official/trade/";
	// 個人情報の取り扱いについて
	public static readonly string PERSONAL_INFO_URL = "http://app-maker.example/contact/index.html#contact3";

	/// <summary>
	/// This is not readonly, so it can be changed at run time. GirlSprite reads it to make its
	/// collider a trigger and to skip the heart raycast.
	/// </summary>
	public static bool iOS = false;
}
