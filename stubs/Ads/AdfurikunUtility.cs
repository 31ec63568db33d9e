// Stand-in for the Adfurikun ad plug-in (AdfurikunUtility): there is one instance; each call prints
// the banner it would show or hide and records it in AdfurikunUtility.shown.
using System;
using System.Collections.Generic;

public class AdfurikunUtility
{
	public static AdfurikunUtility instance = new AdfurikunUtility();
	public static List<string> shown = new List<string>();

	static void Show(string what)
	{
		shown.Add(what);
		Console.WriteLine("[Adfurikun] " + what);
	}

	public void showBannerAd(int index) { Show("show banner " + index); }
	public void hideBannerAd(int index) { Show("hide banner " + index); }
}
