// Stand-in for Prime31's Twitter plug-in (TwitterCombo, TwitterManager): a sign-in with no network.
// showLoginDialog signs in at once as TwitterCombo.userName; as the plug-in's answer would, the
// loginSucceededEvent comes on the next frame (from a TwitterManager object made for it). Each post
// is recorded in TwitterCombo.posts (text and image path) and printed. Sign-in never fails here.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class TwitterCombo
	{
		public class Post
		{
			public string text;
			/// <summary>Null for a text-only post.</summary>
			public string imagePath;
		}

		/// <summary>The user name the stand-in signs in as.</summary>
		public const string userName = "player";

		/// <summary>Every post, in order.</summary>
		public static List<Post> posts = new List<Post>();
		static bool loggedIn = false;

		public static void init(string consumerKey, string consumerSecret) { Console.WriteLine("[Twitter] init"); }

		public static bool isLoggedIn() { return loggedIn; }

		public static void showLoginDialog()
		{
			loggedIn = true;
			Console.WriteLine("[Twitter] signed in as " + userName);
			TwitterManager.RaiseNextFrame(userName);
		}

		public static void logout()
		{
			loggedIn = false;
			Console.WriteLine("[Twitter] signed out");
		}

		public static void postStatusUpdate(string status) { postStatusUpdate(status, null); }

		public static void postStatusUpdate(string status, string pathToImage)
		{
			posts.Add(new Post { text = status, imagePath = pathToImage });
			Console.WriteLine("[Twitter] post: " + status + (pathToImage != null ? " [image " + pathToImage + "]" : ""));
		}
	}
}

/// <summary>The plug-in's events; an object of it delivers the sign-in answer a frame later.</summary>
public class TwitterManager : MonoBehaviour
{
	public static event Action<string> loginSucceededEvent;
#pragma warning disable CS0067 // never raised: sign-in does not fail here
	public static event Action<string> loginFailedEvent;
#pragma warning restore CS0067

	string username;

	internal static void RaiseNextFrame(string username)
	{
		GameObject go = new GameObject("TwitterManager");
		DontDestroyOnLoad(go);
		go.AddComponent<TwitterManager>().username = username;
	}

	void Update()
	{
		Destroy(gameObject);
		Action<string> handlers = loginSucceededEvent;
		if (handlers != null) handlers(username);
	}
}
