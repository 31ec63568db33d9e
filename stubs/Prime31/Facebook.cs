// Stand-in for Prime31's Facebook plug-in (FacebookCombo, FacebookAndroid, FacebookManager,
// Facebook, FacebookComboUI, FacebookSessionDefaultAudience, P31Error, Prime31.Utils): a sign-in
// stand-in with no network. Logging in opens a session at once with the asked read permissions
// (sessionOpenedEvent), unless the network setting is off (loginFailedEvent); asking for publish
// permissions adds them to the session (reauthorizationSucceededEvent). The session and its
// permissions are kept until logout or the app's end. Every image posted is recorded in
// Facebook.posts with its message and answers its callback at once.
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public enum FacebookSessionDefaultAudience { Everyone }

public static class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action reauthorizationSucceededEvent;
	public static event Action<P31Error> loginFailedEvent;

	internal static void SessionOpened() { if (sessionOpenedEvent != null) sessionOpenedEvent(); }
	internal static void ReauthorizationSucceeded() { if (reauthorizationSucceededEvent != null) reauthorizationSucceededEvent(); }
	internal static void LoginFailed(P31Error error) { if (loginFailedEvent != null) loginFailedEvent(error); }
}

public static class FacebookAndroid
{
	internal static string accessToken = null;
	// The session's permissions, in the order granted.
	internal static List<object> permissions = new List<object>();

	public static bool isSessionValid() { return accessToken != null; }
	public static string getAccessToken() { return accessToken ?? string.Empty; }
	public static List<object> getSessionPermissions() { return new List<object>(permissions); }
}

public static class FacebookCombo
{
	public static void init() { Debug.Log("[Facebook] init"); }
	public static bool isSessionValid() { return FacebookAndroid.isSessionValid(); }

	public static void loginWithReadPermissions(string[] permissions)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			FacebookManager.LoginFailed(new P31Error("The network is not reachable"));
			return;
		}
		FacebookAndroid.accessToken = Guid.NewGuid().ToString("N");
		FacebookAndroid.permissions = new List<object>(permissions);
		Console.WriteLine("[Facebook] signed in with " + string.Join(", ", permissions));
		FacebookManager.SessionOpened();
	}

	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience audience)
	{
		foreach (string p in permissions)
			if (!FacebookAndroid.permissions.Contains(p)) FacebookAndroid.permissions.Add(p);
		Console.WriteLine("[Facebook] granted " + string.Join(", ", permissions) + " (" + audience + ")");
		FacebookManager.ReauthorizationSucceeded();
	}

	public static void logout()
	{
		FacebookAndroid.accessToken = null;
		FacebookAndroid.permissions = new List<object>();
	}
}

public static class FacebookComboUI
{
	/// <summary>The file under persistentDataPath that Application.CaptureScreenshot("screenshot.png") writes.</summary>
	public static string screenshotFilename = "screenshot.png";
}

namespace Prime31
{
	public class P31Error
	{
		string message;
		public P31Error(string message) { this.message = message; }
		public override string ToString() { return message; }
	}

	public class Facebook
	{
		public class Post
		{
			public byte[] image;
			public string message;
		}

		public static Facebook instance = new Facebook();
		/// <summary>Every image posted, in order.</summary>
		public static List<Post> posts = new List<Post>();

		/// <summary>Posts to the signed-in user's wall; without a session the callback gets an error.</summary>
		public void postImage(byte[] image, string message, Action<string, object> completionHandler)
		{
			if (!FacebookAndroid.isSessionValid()) {
				completionHandler("The session is not open", null);
				return;
			}
			posts.Add(new Post { image = image, message = message });
			Console.WriteLine("[Facebook] posted an image of " + image.Length + " bytes: " + message);
			completionHandler(null, new Dictionary<string, object> { { "id", Guid.NewGuid().ToString("N") } });
		}
	}

	public static class Utils
	{
		public static void logObject(object obj) { Debug.Log(obj); }
	}
}
