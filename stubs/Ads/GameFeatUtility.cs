// Stand-in for the GameFeat ad plug-in (GameFeatUtility): there is one instance; each call prints
// the ad it would show (the recommended-apps wall, the popup ad) and records it in
// GameFeatUtility.shown. Nothing is shown, so nothing closes either.
using System;
using System.Collections.Generic;

public class GameFeatUtility
{
	public static GameFeatUtility instance = new GameFeatUtility();
	public static List<string> shown = new List<string>();

	static void Show(string what)
	{
		shown.Add(what);
		Console.WriteLine("[GameFeat] " + what);
	}

	public void loadGF() { Show("wall"); }
	public void loadPoupGF() { Show("popup"); }
}
