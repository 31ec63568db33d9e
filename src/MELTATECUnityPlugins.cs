/*
 * Static bridge from Unity to a Google Analytics Android plugin class and to the banner ad
 * utility. Each analytics call gets Unity's current activity and passes it as the first argument
 * to a static Java method of the same name. Banner start and stop show or hide ad slot 0, and stop
 * also clears GameFeatIconDisp.
 */
using UnityEngine;

public class MELTATECUnityPlugins {
	public static void ScreenName(string screename){
		// The using blocks dispose the Java references after the call; the other methods leave
		// theirs to the garbage collector.
		using (AndroidJavaClass GoogleAnalytics = new AndroidJavaClass("jp.co.jupiter.unityplugins.googleanalytics"))
		using (AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {
			Debug.Log("initGAI"); 
			GoogleAnalytics.CallStatic("ScreenName", new object[] { currentActivity, screename });
		}
	}

	public static void trackEvent(string category, string action, string label){
		AndroidJavaClass GoogleAnalytics = new AndroidJavaClass("jp.co.jupiter.unityplugins.googleanalytics");
		AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		GoogleAnalytics.CallStatic("trackEvent", new object[] { currentActivity ,category, action, label });
	}

	public static void start_easytracker(){
		AndroidJavaClass GoogleAnalytics = new AndroidJavaClass("jp.co.jupiter.unityplugins.googleanalytics");
		AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		GoogleAnalytics.CallStatic("start_easytracker", new object[] { currentActivity });
	}
	
	public static void stop_easytracker(){
		AndroidJavaClass GoogleAnalytics = new AndroidJavaClass("jp.co.jupiter.unityplugins.googleanalytics");
		AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		GoogleAnalytics.CallStatic("stop_easytracker", new object[] { currentActivity });
	}
	
	/// <summary>
	/// Static flag shared by all callers; bannerAD_stop sets it back to false.
	/// </summary>
	public static bool GameFeatIconDisp = false;
	
	public static void bannerAD_start(){
		AdfurikunUtility.instance.showBannerAd (0);
	}

	public static void bannerAD_stop(){
		AdfurikunUtility.instance.hideBannerAd (0);
		GameFeatIconDisp = false;
	}
}
