// Stand-in for Prime31's Etcetera plug-in for Android (EtceteraAndroid, EtceteraAndroidManager):
// scheduled notifications are kept in EtceteraAndroid.notifications and printed, cancelling clears
// them; an alert is printed and its one button pressed at once (alertButtonClickedEvent gets the
// button's text); the email composer and the review page are printed. Every alert, email and
// review page shown is recorded in EtceteraAndroid.shown.
using System;
using System.Collections.Generic;

public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;

	internal static void ClickAlertButton(string button)
	{
		Action<string> handlers = alertButtonClickedEvent;
		if (handlers != null) handlers(button);
	}
}

public static class EtceteraAndroid
{
	public class Notification
	{
		public long seconds;
		public string title;
		public string subtitle;
		public string tickerText;
		public string extraData;
		public int requestCode;
	}

	public static List<Notification> notifications = new List<Notification>();
	public static List<string> shown = new List<string>();

	static void Show(string what)
	{
		shown.Add(what);
		Console.WriteLine("[Etcetera] " + what);
	}

	public static void scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode)
	{
		notifications.Add(new Notification { seconds = secondsFromNow, title = title, subtitle = subtitle, tickerText = tickerText, extraData = extraData, requestCode = requestCode });
		Console.WriteLine("[Etcetera] notification #" + requestCode + " in " + secondsFromNow + " s: " + title + " / " + subtitle);
	}

	public static void cancelAllNotifications()
	{
		notifications.Clear();
		Console.WriteLine("[Etcetera] all notifications cancelled");
	}

	public static void showAlert(string title, string message, string positiveButton)
	{
		Show("Alert: " + title + " / " + message + " [" + positiveButton + "]");
		EtceteraAndroidManager.ClickAlertButton(positiveButton);
	}

	public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		Show("Email to " + toAddress + ": " + subject + "\n" + text);
	}

	public static void openReviewPageInPlayStore(bool alternateStore)
	{
		Show("Review page");
	}
}
