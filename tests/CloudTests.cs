/*
 * Drives the game's cloud account and config flow: each test boots the managers, then relaunches
 * or pauses and resumes, and checks the user folders under the cloud directory, the credentials in
 * PlayerPrefs and the flags in KiiDataMgr.kiiData. Publish writes to the config URI the game
 * itself refreshed, so the game must register and record that URI before a test can change what
 * the next launch or resume reads.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using KiiCorp.Cloud.Storage;
using UnityEngine;
using Xunit;

/// <summary>The cloud account and the config object, through KiiCloudCall.Start and GameMgr's pause and resume.</summary>
public class CloudTests : GameTest
{
	/// <summary>The game's operators publish the config object the game asked for.</summary>
	static void Publish(Uri config, string version, string reviewVersion, bool on)
	{
		// Built from the URI the game refreshed, so the game's next read finds these fields at the
		// same place.
		KiiObject obj = KiiObject.CreateByUri(config);
		obj["Version"] = version;
		obj["ReviewVersion"] = reviewVersion;
		// All six feature flags get one value, so a test can only switch them together; the review
		// case relies on the game clearing some of them itself.
		foreach (string key in new[] { "Announce", "PresentCode", "AD_Wall", "AD_Icon", "AD_Popup", "AD_AppVador" }) obj[key] = on;
		Exception error = null;
		// The callback captures any save error so the test fails here, at the write, rather than
		// at a later assert.
		obj.SaveAllFields(true, (o, e) => error = e);
		Assert.Null(error);
	}

	/// <summary>
	/// Counts accounts as subfolders of the users folder; zero when that folder does not exist yet,
	/// as on a fresh boot.
	/// </summary>
	int Users { get { string dir = Path.Combine(cloud, "users"); return Directory.Exists(dir) ? Directory.GetDirectories(dir).Length : 0; } }

	[Fact]
	public void AfterThePrologueTheGameRegistersLogsInAndReadsTheConfig()
	{
		Boot();
		Assert.Equal(0, Users);
		Assert.Equal("", PlayerPrefs.GetString("Kii_UserName"));

		// Registration waits on the prologue flag; the step and relaunch let the next launch
		// register and log in.
		Mgr<TutorialMgr>().SetFlag(TutorialMgr.eFlags.HomePrologue);
		EngineHost.Step();
		Relaunch();
		string name = PlayerPrefs.GetString("Kii_UserName");
		Assert.True(Guid.TryParse(name, out _));
		Assert.Matches(new Regex("^[0-9a-z]{8}$"), PlayerPrefs.GetString("Kii_Password"));
		Assert.Equal(name, KiiUser.CurrentUser.Username);
		Assert.Equal(KiiUser.AccessToken, PlayerPrefs.GetString("Kii_AccessToken"));
		// Exactly one config URI was refreshed by that launch; Publish writes to it below.
		Uri config = Assert.Single(KiiObject.refreshed);

		// The version matches the app and ReviewVersion differs, so the published flags come
		// through as true.
		Publish(config, GameDefine.APP_VERSION, "0.0.1", true);
		Relaunch();
		Assert.Equal(1, Users);
		Assert.True(KiiDataMgr.kiiData.announce && KiiDataMgr.kiiData.ad_wall && KiiDataMgr.kiiData.presentCode);
		Assert.Empty(Application.openedURLs);

		// A newer version brings the update alert; its button opens the store.
		Publish(config, "9.0.0", "0.0.1", true);
		Relaunch();
		Assert.Contains(EtceteraAndroid.shown, s => s.Contains("更新する"));
		// The opened URL list holds only the Android store page, so no earlier launch in this test
		// opened one.
		Assert.Equal(new[] { GameDefine.STORE_URL_ANDROID }, Application.openedURLs);

		// The build under review shows no news and no ads.
		Publish(config, GameDefine.APP_VERSION, GameDefine.APP_VERSION, true);
		Relaunch();
		// When ReviewVersion equals the app version, announce and every ad flag read false
		// although all were published true, while presentCode still follows the config.
		Assert.False(KiiDataMgr.kiiData.announce || KiiDataMgr.kiiData.ad_wall || KiiDataMgr.kiiData.ad_popup || KiiDataMgr.kiiData.ad_icon || KiiDataMgr.kiiData.ad_appvador);
		Assert.True(KiiDataMgr.kiiData.presentCode);
	}

	[Fact]
	public void PauseSchedulesTheFullHeartsNoticeAndResumeCancelsIt()
	{
		Boot();
		// Pausing schedules exactly one notice, due in the seconds StaminaMgr reports until full,
		// and stops the tracker through a Java call.
		EngineHost.Pause(true);
		EtceteraAndroid.Notification notice = Assert.Single(EtceteraAndroid.notifications);
		Assert.Equal(Mgr<StaminaMgr>().GetSecondsUntilMax(), notice.seconds);
		Assert.Contains(AndroidJavaObject.calls, c => c.Contains("stop_easytracker"));

		EngineHost.Pause(false);
		Assert.Empty(EtceteraAndroid.notifications);

		// With the stamina notice off, a pause schedules nothing.
		Mgr<StaminaMgr>().isEnableStaminaNotice = false;
		EngineHost.Pause(true);
		Assert.Empty(EtceteraAndroid.notifications);
	}

	[Fact]
	public void ResumeRegistersRereadsTheConfigAtMostEvery18MinutesAndTakesTheStoresLuck()
	{
		Boot();
		EngineHost.Pause(true);
		EngineHost.Pause(false);
		Assert.Equal(0, Users);

		Mgr<TutorialMgr>().SetFlag(TutorialMgr.eFlags.HomePrologue);
		EngineHost.Pause(true);
		EngineHost.Pause(false);
		Assert.Equal(1, Users);
		Assert.NotNull(KiiUser.CurrentUser);

		// Last is used because several resumes may each have refreshed the config.
		Uri config = KiiObject.refreshed.Last();
		Publish(config, GameDefine.APP_VERSION, "0.0.1", true);
		EngineHost.Pause(true);
		EngineHost.Pause(false);
		Assert.True(KiiDataMgr.kiiData.announce);

		// This resume comes too soon after the last read, so the flags published false are not
		// read and announce stays true.
		Publish(config, GameDefine.APP_VERSION, "0.0.1", false);
		EngineHost.Pause(true);
		EngineHost.Pause(false);
		Assert.True(KiiDataMgr.kiiData.announce);

		// Backdating LastDate by 19 minutes passes the 18-minute limit, so this resume rereads the
		// config, announce turns false and no second account is made.
		PlayerPrefs.SetString("LastDate", DateTime.Now.AddMinutes(-19).ToString("yyyy/MM/dd HH:mm:ss"));
		Mgr<StatusMgr>().AddLuck(2, 0);
		EngineHost.Pause(true);
		EngineHost.Pause(false);
		Assert.False(KiiDataMgr.kiiData.announce);
		Assert.Equal(1, Users);
		Assert.Equal(0, Mgr<StatusMgr>().luckNum);
	}
}
