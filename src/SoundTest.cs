/*
 * Debug screen for browsing and playing sounds. It shows the stored volumes, cycles through three
 * sound sets loaded into SoundDriver, and steps a sound index up and down with wraparound over the
 * loaded clips. The selected entry plays as a voice or an SE. A separate pair of buttons cycles
 * between two BGM names and toggles playing the named one.
 */
using UnityEngine;

public class SoundTest : MonoBehaviour
{
	public	UILabel		uiLabelUserSettings;
	public	UILabel		uiLabelSoundData;
	public	UILabel		uiLabelSoundList;
	public	UILabel		uiLabelBgm;
	
	int		bgmId;										//テスト音楽再生用ＢＧＭＩＤ
	/// <summary>
	/// Starts at -1, so the first OnClickChangeList call from Start raises it to 0 and loads the
	/// first set.
	/// </summary>
	int		soundListId	= -1;
	int		soundId		= -1;

	void Start()
	{
		uiLabelUserSettings.text	= "Voice : " + SingletonMonoBehaviour<SoundMgr>.Instance.volumeVoice + " Se : " + SingletonMonoBehaviour<SoundMgr>.Instance.volumeSe + " Bgm : " + SingletonMonoBehaviour<SoundMgr>.Instance.volumeBgm;

		OnClickChangeList();

	}

	void Update()
	{
	}

	public void OnClickChangeList()
	{
		string[] list	= new string[]{ "IdxRes_SoundData", "IdxRes_SoundMenu", "IdxRes_SoundCosGet" };//SoundDriver.IdxRes_Audioの3つ
		
		soundListId++;
		
		if( soundListId >= list.Length )
		{
			soundListId	= 0;
		}
		
		// The sound index resets for each new set, because the old index may exceed the new clip
		// count.
		soundId	= 0;
		
		SoundDriver.LoadAudioClip( list[ soundListId ] );
		
		uiLabelSoundList.text	= list[ soundListId ];
	}

	public void OnClickChangeSoundUp()
	{
		soundId++;
		// Wraps around the loaded clip count. With 5 clips, stepping up from 4 gives 0, and
		// stepping down from 0 gives 4.
		if( soundId >= SingletonMonoBehaviour<SoundDriver>.Instance.audioClips.Count )
		{
			soundId	= 0;
		}

		ChangeSound( soundId );
	}

	public void OnClickChangeSoundDown()
	{
		soundId--;
		if( soundId < 0 )
		{
			soundId	= SingletonMonoBehaviour<SoundDriver>.Instance.audioClips.Count - 1;
		}

		ChangeSound( soundId );
	}

	void ChangeSound( int id )
	{
		// Shows the id, file name and volume of the first entry at the current index.
		string	text	= "ID : " + SingletonMonoBehaviour<SoundDriver>.Instance.idxRes[ soundId ][ 0 ].id + "\n";
		text	+= "FileName : " + SingletonMonoBehaviour<SoundDriver>.Instance.idxRes[ soundId ][ 0 ].audio + "\n";
		text	+= "volume : " + SingletonMonoBehaviour<SoundDriver>.Instance.idxRes[ soundId ][ 0 ].volume + "\n";

		uiLabelSoundData.text	= text;
	}

	public void OnClickPlaySe()
	{
		// File names containing vo_ play through the voice channel. All others play as SE.
		if( SingletonMonoBehaviour<SoundDriver>.Instance.idxRes[ soundId ][ 0 ].audio.Contains( "vo_" ) ) {
			SoundDriver.PlayVoice( soundId );
		}else{
			SoundDriver.PlaySe( soundId, true );
		}
	}

	public void OnClickPlayBgm()
	{
		// Acts as a toggle: it stops any playing BGM, or else starts the name shown in uiLabelBgm.
		if( SingletonMonoBehaviour<BgmPlayer>.Instance.audio.isPlaying ) {
			SingletonMonoBehaviour<BgmPlayer>.Instance.Stop();
		}else{
			SingletonMonoBehaviour<BgmPlayer>.Instance.Play( uiLabelBgm.text );
		}
	}

	public void OnClickChangeBgm()
	{
		string[] list	= new string[]{ "bgm_00", "bgm_01" };

		// bgmId starts at 0, so the first press shows bgm_01, and the next wraps back to bgm_00.
		bgmId++;

		if( bgmId >= list.Length )
		{
			bgmId	= 0;
		}

		uiLabelBgm.text	= list[ bgmId ];
	}
}
