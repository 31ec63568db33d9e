/*
 * Tests the sound driver, the music player and the sound test screen on a booted game. The
 * constructor runs fresh for each test: it boots and creates a SoundDriver, taking its first two
 * AudioSources as the voice source and the effect source. Tests play rows of the IdxRes sound
 * tables by id or by file name, then compare clip names and volumes with the rows read through
 * Row. EngineHost.Step advances frames so that voice endings, callbacks and fades can be timed.
 */
using System;
using System.Linq;
using IdxResCS;
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
	readonly SoundDriver driver;
	readonly AudioSource voice, se;

	public SoundTests()
	{
		Boot();
		driver = new GameObject("SoundDriver", typeof(SoundDriver)).GetComponent<SoundDriver>();
		AudioSource[] sources = driver.GetComponents<AudioSource>();
		// The index order matters: sources[0] gets the voice clip set on it, while sources[1] is
		// expected to keep a null clip because effects are played as one-shots.
		voice = sources[0];
		se = sources[1];
	}

	/// <summary>
	/// Returns the first entry of row id in the named table. The table name is both the file under
	/// IdxRes and the argument LoadAudioClip takes.
	/// </summary>
	static IdxRes_SoundData Row(string table, int id) { return new File<IdxRes_SoundData>("IdxRes/" + table)[id][0]; }
	static float VolumeVoice { get { return Mgr<SoundMgr>().volumeVoice; } }

	[Fact]
	public void VoicesPlayTheirRowCutEachOtherOffAndReportTheirEnd()
	{
		// Switches the driver to the menu table first, because the touch voice, the angry voice
		// and the slap effect are rows of that table.
		SoundDriver.LoadAudioClip("IdxRes_SoundMenu");
		IdxRes_SoundData touch = Row("IdxRes_SoundMenu", (int)SoundDriver.SE_TYPE.VOICE_BV_TUC_01);
		Assert.True(SoundDriver.PlayVoice((int)SoundDriver.SE_TYPE.VOICE_BV_TUC_01));
		Assert.Equal(touch.audio, voice.clip.name);
		// A voice played by id gets the voice setting multiplied by the row's volume, compared to
		// five decimal places.
		Assert.Equal(VolumeVoice * touch.volume, voice.volume, 5);
		Assert.True(SoundDriver.isPlayingVoice);
		Assert.True(SoundDriver.IsPlayingVoice(touch.id));

		IdxRes_SoundData angry = Row("IdxRes_SoundMenu", (int)SoundDriver.SE_TYPE.VOICE_BV_ANG_01);
		// The second voice replaces the first on the single voice source, so the first no longer
		// counts as playing.
		Assert.True(SoundDriver.PlayVoice(angry.id));
		Assert.Equal(angry.audio, voice.clip.name);
		Assert.False(SoundDriver.IsPlayingVoice(touch.id));
		int finished = 0;
		driver.SetOnVoiceFinished(() => finished++);
		// The callback fires when the angry voice ends: not within 10 frames, but once within the
		// next 30.
		EngineHost.Step(10);
		Assert.Equal(0, finished);
		EngineHost.Step(30);
		Assert.False(SoundDriver.isPlayingVoice);
		Assert.Equal(1, finished);

		// An effect is a one-shot at the effect volume, whatever the voice volume: the sources' clips stay as they were.
		IdxRes_SoundData slap = Row("IdxRes_SoundMenu", (int)SoundDriver.SE_TYPE.SE_BV_SLAP);
		Mgr<SoundMgr>().SetVolume(SoundMgr.eSoundType.Voice, 0f);
		Mgr<SoundMgr>().SetVolume(SoundMgr.eSoundType.Se, 0.9f);
		// The expected effect volume is the 0.9 setting times the 0.9 driver volume times the row
		// volume, so a row volume of 1 gives 0.81. The zero voice setting has no effect on it.
		SoundDriver.SetSeVolume(0.9f);
		Assert.True(SoundDriver.PlaySe((int)SoundDriver.SE_TYPE.SE_BV_SLAP));
		AudioSource.Played last = AudioSource.played.Last();
		Assert.True(last.oneShot);
		Assert.Equal(slap.audio, last.clip);
		Assert.Equal(0.9f * 0.9f * slap.volume, last.volume, 5);
		Assert.Null(se.clip);
		// The Button value of the SoundMgr enum plays the clip of the menu table's ButtonOk row.
		Assert.True(SoundDriver.PlaySe(SoundMgr.eSE.Button));
		Assert.Equal(Row("IdxRes_SoundMenu", (int)IdxRes_SoundMenu.eID.ButtonOk).audio, AudioSource.played.Last().clip);
	}

	[Fact]
	public void TablesSwitchOnceAndVoicesAreFoundByIdOrFileName()
	{
		// A fresh driver holds the IdxRes_SoundData rows, and loading another table changes the
		// row count. Loading the same table again keeps the same clip collection instance.
		Assert.Equal((int)IdxRes_SoundData.eID.Max, driver.idxRes.Count);
		SoundDriver.LoadAudioClip("IdxRes_SoundCosGet");
		Assert.Equal((int)IdxRes_SoundCosGet.eID.Max, driver.idxRes.Count);
		var clips = driver.audioClips;
		SoundDriver.LoadAudioClip("IdxRes_SoundCosGet");
		Assert.Same(clips, driver.audioClips);

		IdxRes_SoundData clear = Row("IdxRes_SoundCosGet", (int)IdxRes_SoundCosGet.eID.voClear);
		// A voice played by file name uses the plain voice setting, while the same voice played by
		// id also multiplies in the row volume.
		Assert.True(SoundDriver.PlayVoice(clear.audio));
		Assert.Equal(clear.audio, voice.clip.name);
		Assert.Equal(VolumeVoice, voice.volume, 5);
		Assert.True(SoundDriver.PlayVoice(clear.id));
		Assert.Equal(VolumeVoice * clear.volume, voice.volume, 5);
	}

	[Fact]
	public void UnknownIdsPlayNothingAndANewVoiceDropsTheFinishedCallback()
	{
		int before = AudioSource.played.Count;
		Assert.False(SoundDriver.PlayVoice("no_such_voice"));
		Assert.False(SoundDriver.PlaySe("no_such_se"));
		Assert.False(SoundDriver.IsPlayingVoice("no_such_voice"));
		// Unknown names return false, while an id just past the table's last row throws; neither
		// case plays anything.
		Assert.Throws<ArgumentOutOfRangeException>(() => SoundDriver.PlayVoice((int)IdxRes_SoundData.eID.Max));
		Assert.Equal(before, AudioSource.played.Count);

		int finished = 0;
		SoundDriver.PlayVoice((int)IdxRes_SoundData.eID.TitleCall00);
		// The callback is set after the first voice starts, and starting the second voice drops
		// it, so nothing fires even after 60 frames.
		driver.SetOnVoiceFinished(() => finished++);
		SoundDriver.PlayVoice((int)IdxRes_SoundData.eID.TitleCall01);
		EngineHost.Step(60);
		Assert.Equal(0, finished);
	}

	[Fact]
	public void MusicLoadsOnceResumesFadesOutAndFollowsTheVolumeSetting()
	{
		BgmPlayer bgm = new GameObject("BgmPlayer", typeof(BgmPlayer)).GetComponent<BgmPlayer>();
		bgm.Play("bgm_00");
		AudioClip clip = bgm.audio.clip;
		Assert.Equal("bgm_00", clip.name);
		// Music plays at the music setting times 0.3, and asking again for the track already
		// playing keeps its position instead of restarting it.
		Assert.Equal(Mgr<SoundMgr>().volumeBgm * 0.3f, bgm.audio.volume, 5);
		EngineHost.Step(45);
		Assert.True(bgm.IsPlaying("bgm_00"));
		Assert.False(bgm.IsPlaying("bgm_01"));
		float position = bgm.audio.time;
		bgm.Play("bgm_00");
		Assert.Equal(position, bgm.audio.time);

		// Stop fades the track out: after 15 frames it still plays at 0.01 to 0.6 of full volume,
		// and after 16 more it has stopped. Playing it again reuses the loaded clip.
		bgm.Stop();
		EngineHost.Step(15);
		Assert.True(bgm.audio.isPlaying);
		Assert.InRange(bgm.audio.volume, 0.01f, Mgr<SoundMgr>().volumeBgm * 0.3f * 0.6f);
		EngineHost.Step(16);
		Assert.False(bgm.audio.isPlaying);

		bgm.Play("bgm_00");
		Assert.Same(clip, bgm.audio.clip);
		Assert.True(bgm.audio.isPlaying);

		// A new track, or the same one, asked for while a fade-out runs plays on at full volume.
		for (int i = 0; i < 2; i++) {
			bgm.Stop();
			EngineHost.Step(5);
			bgm.Play("bgm_01");
			EngineHost.Step(40);
			Assert.True(bgm.IsPlaying("bgm_01"));
			Assert.Equal(Mgr<SoundMgr>().volumeBgm * 0.3f, bgm.audio.volume, 5);
		}

		// Calling SetVolume with a music setting of zero stops the track, and a setting of 1
		// restarts it at 0.3.
		Mgr<SoundMgr>().SetVolume(SoundMgr.eSoundType.Bgm, 0f);
		bgm.SetVolume();
		Assert.False(bgm.audio.isPlaying);
		Mgr<SoundMgr>().SetVolume(SoundMgr.eSoundType.Bgm, 1f);
		bgm.SetVolume();
		Assert.True(bgm.audio.isPlaying);
		Assert.Equal(0.3f, bgm.audio.volume, 5);
	}

	[Fact]
	public void TheSoundTestScreenShowsCyclesAndPlaysEverySound()
	{
		BgmPlayer bgm = new GameObject("BgmPlayer", typeof(BgmPlayer)).GetComponent<BgmPlayer>();
		EngineHost.BeginScene();
		SoundTest screen = new GameObject("SoundTest", typeof(SoundTest)).GetComponent<SoundTest>();
		// This local helper adds a named UILabel under the screen so it can be assigned to the
		// screen's label fields.
		UILabel Label(string name)
		{
			GameObject go = new GameObject(name, typeof(UILabel));
			go.transform.parent = screen.transform;
			return go.GetComponent<UILabel>();
		}
		screen.uiLabelUserSettings = Label("UserSettings");
		screen.uiLabelSoundData = Label("SoundData");
		screen.uiLabelSoundList = Label("SoundList");
		screen.uiLabelBgm = Label("Bgm");
		screen.uiLabelBgm.text = "bgm_00";
		EngineHost.EndScene();
		EngineHost.Step();

		SoundMgr volumes = Mgr<SoundMgr>();
		// On start the screen shows the three volume settings and the name of the first table.
		Assert.Equal("Voice : " + volumes.volumeVoice + " Se : " + volumes.volumeSe + " Bgm : " + volumes.volumeBgm, screen.uiLabelUserSettings.text);
		Assert.Equal("IdxRes_SoundData", screen.uiLabelSoundList.text);

		// Down from the first sound wraps to the last; the title calls are voices.
		screen.OnClickChangeSoundDown();
		IdxRes_SoundData call = Row("IdxRes_SoundData", (int)IdxRes_SoundData.eID.TitleCall02);
		Assert.Contains("ID : " + call.id, screen.uiLabelSoundData.text);
		Assert.Contains("FileName : " + call.audio, screen.uiLabelSoundData.text);
		screen.OnClickPlaySe();
		Assert.Equal(call.audio, voice.clip.name);
		// Up from the last sound wraps back to ButtonOk, which is an effect, so playing it is a
		// one-shot.
		screen.OnClickChangeSoundUp();
		Assert.Contains("ID : ButtonOk", screen.uiLabelSoundData.text);
		screen.OnClickPlaySe();
		Assert.True(AudioSource.played.Last().oneShot);

		// The list button cycles through three tables and loads each one into the driver, so two
		// more clicks from the menu table return to IdxRes_SoundData.
		screen.OnClickChangeList();
		Assert.Equal("IdxRes_SoundMenu", screen.uiLabelSoundList.text);
		Assert.Equal((int)IdxRes_SoundMenu.eID.Max, driver.idxRes.Count);
		screen.OnClickChangeList();
		screen.OnClickChangeList();
		Assert.Equal("IdxRes_SoundData", screen.uiLabelSoundList.text);

		screen.OnClickChangeBgm();
		Assert.Equal("bgm_01", screen.uiLabelBgm.text);
		// The first Play starts the shown track, and a second Play fades it out within 31 frames.
		// The change button toggles between the two track names.
		screen.OnClickPlayBgm();
		Assert.True(bgm.IsPlaying("bgm_01"));
		screen.OnClickPlayBgm();
		EngineHost.Step(31);
		Assert.False(bgm.audio.isPlaying);
		screen.OnClickChangeBgm();
		Assert.Equal("bgm_00", screen.uiLabelBgm.text);
	}
}
