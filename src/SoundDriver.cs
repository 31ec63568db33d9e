/*
 * Plays voice and sound-effect clips through two AudioSources that it adds to its own persistent
 * GameObject. A sound table gives each row an id, a resource path and a volume. LoadAudioClipSub
 * builds an id-to-path dictionary and a path-to-clip dictionary, loading each distinct clip once
 * from Resources. Static wrappers resolve int ids through table rows or string ids through the
 * dictionaries, then multiply the row volume by SoundMgr's category volume. A callback set with
 * SetOnVoiceFinished is called from Update once the voice source has stopped.
 */
using UnityEngine;
using System.Collections.Generic;
using IdxResCS;

public class SoundDriver : SingletonMonoBehaviour<SoundDriver> 
{
	private string soundListFileName;
	
	/// <summary>
	/// Maps an id to its resource path, and several ids can share one path.
	/// </summary>
	public Dictionary<string, string> audioFiles = new Dictionary<string, string>();
	/// <summary>
	/// Keyed by resource path. If Resources.Load finds nothing, null is stored under the path, so
	/// the key lookup still succeeds.
	/// </summary>
	public Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();
	
	private AudioSource audioSourceVoice;
	private AudioSource audioSourceSe;
	
	/// <summary>
	/// Null until the first table is loaded. The int-based getters then return a null id and a
	/// volume of 1.
	/// </summary>
	public File<IdxRes_SoundData> idxRes;
	
	/// <summary>
	/// ホーム画面の音（IdxRes_SoundMenuの行）
	/// </summary>
	public enum SE_TYPE
	{
		/// <summary>
		/// Values come from IdxRes_SoundMenu.eID, and the int overloads use them as row indexes
		/// into whichever table is loaded.
		/// </summary>
		VOICE_BV_TUC_01		= (int)IdxRes_SoundMenu.eID.voTouch_Normal00,
		VOICE_BV_TUC_02		= (int)IdxRes_SoundMenu.eID.voTouch_Normal01,
		VOICE_BV_DSR_01		= (int)IdxRes_SoundMenu.eID.voTouchS_Happy00,
		VOICE_BV_DSR_02		= (int)IdxRes_SoundMenu.eID.voTouchS_Happy01,
		VOICE_BV_DPCLT_01	= (int)IdxRes_SoundMenu.eID.voTouch_Critical,
		VOICE_BV_AT_01		= (int)IdxRes_SoundMenu.eID.voTouch_Bad00,
		VOICE_BV_AT_02		= (int)IdxRes_SoundMenu.eID.voTouch_Bad01,
		VOICE_BV_ANG_01		= (int)IdxRes_SoundMenu.eID.voTouch_Angry,
		SE_BV_HEART_01		= (int)IdxRes_SoundMenu.eID.seTouchIOS,
		SE_BV_SLAP			= (int)IdxRes_SoundMenu.eID.seTouchSlap,
		VOICE_BV_DPPLUS		= (int)IdxRes_SoundMenu.eID.voTouchCollect,
		VOICE_FTC_FEVER		= (int)IdxRes_SoundMenu.eID.voTutorialClose,
		SE_FEVER_IN			= (int)IdxRes_SoundMenu.eID.seFeverStart,
		SE_FEVER_OUT		= (int)IdxRes_SoundMenu.eID.seFeverFinish,
		VOICE_BV_FVR_01		= (int)IdxRes_SoundMenu.eID.voFeverStart,
	}
	
	protected override void Awake()
	{
		if (!CheckInstance()){
			return;
		}
		
		DontDestroyOnLoad(gameObject);
		
		audioSourceVoice = gameObject.AddComponent<AudioSource>();
		audioSourceVoice.playOnAwake = false;
		// These are only starting values, because every voice play and non-one-shot SE play sets
		// the volume again.
		audioSourceVoice.volume = SingletonMonoBehaviour<SoundMgr>.Instance.volumeVoice;
		
		audioSourceSe = gameObject.AddComponent<AudioSource>();
		audioSourceSe.playOnAwake = false;
		audioSourceSe.volume = SingletonMonoBehaviour<SoundMgr>.Instance.volumeSe;
		
		// Loads the default table. A later call with the same name returns without reloading.
		LoadAudioClip("IdxRes_SoundData");
	}
	
	private void OnDestroy()
	{
		Destroy(gameObject);
	}
	
	//---public
	
	public static void LoadAudioClip(string fileName)
	{
		if (SoundDriver.Instance == null) {
			return;
		}
		SoundDriver.Instance.LoadAudioClipSub(fileName);
	}
	
	private string GetIdSub(int id)
	{
		if (idxRes != null) {
			// The id must be a valid row index in the loaded table.
			return idxRes[id][0].id;
		}else{
			return null;
		}
	}
	
	private float GetVolumeSub(int id)
	{
		if (idxRes != null) {
			return idxRes[id][0].volume;
		}else{
			return 1f;
		}
	}
	
	public static bool PlayVoice(int id)
	{
		if (SoundDriver.Instance == null) {
			return false;
		}
		return SoundDriver.Instance.PlayVoiceSub(SoundDriver.Instance.GetIdSub(id), SoundDriver.Instance.GetVolumeSub(id));
	}
	
	public static bool PlaySe(int id, bool isOneShot = true)
	{
		if (SoundDriver.Instance == null) {
			return false;
		}
		return SoundDriver.Instance.PlaySeSub(SoundDriver.Instance.GetIdSub(id), SoundDriver.Instance.GetVolumeSub(id), isOneShot);
	}
	
	public static bool PlaySe(SoundMgr.eSE id)
	{
		return PlaySe((int)id);
	}
	
	public static bool PlayVoice(string id)
	{
		if (SoundDriver.Instance == null) {
			return false;
		}
		// String ids find their volume by a linear search of the table.
		float volume = SoundDriver.Instance.GetVolumeSub(id);
		return SoundDriver.Instance.PlayVoiceSub(id, volume);
	}
	
	public static bool PlaySe(string id)
	{
		if (SoundDriver.Instance == null) {
			return false;
		}
		
		float volume = SoundDriver.Instance.GetVolumeSub(id);
		return SoundDriver.Instance.PlaySeSub(id, volume);
	}
	
	private float GetVolumeSub(string id)
	{
		float volume = 1f;
		// The table must be loaded. The first row with a matching id wins, and no match gives a
		// volume of 1.
		for (int i = 0; i < idxRes.Count; i++)
		{
			if (idxRes[i][0].id == id) {
				volume = idxRes[i][0].volume;
				break;
			}
		}
		
		return volume;
	}
	
	public static void SetVoiceVolume(float volume)
	{
		if (SoundDriver.Instance != null) {
			SoundDriver.Instance.SetVoiceVolumeSub(volume);
		}
	}
	
	public static void SetSeVolume(float volume)
	{
		if (SoundDriver.Instance != null) {
			SoundDriver.Instance.SetSeVolumeSub(volume);
		}
	}
	
	public static bool isPlayingVoice
	{
		get { 
			// A null id makes IsPlayingVoiceSub report whether the voice source is playing
			// anything.
			return IsPlayingVoice(null); 
		}
	}
	
	public static bool IsPlayingVoice(int id)
	{
		if (SoundDriver.Instance != null) {
			return SoundDriver.Instance.IsPlayingVoiceSub(SoundDriver.Instance.GetIdSub(id));
		} else {
			return false;
		}
	}
	
	public static bool IsPlayingVoice(string id)
	{
		if (SoundDriver.Instance != null) {
			return SoundDriver.Instance.IsPlayingVoiceSub(id);
		} else {
			return false;
		}
	}
	
	public static bool IsPlayingSe(int id)
	{
		if (SoundDriver.Instance != null) {
			return SoundDriver.Instance.IsPlayingSeSub(SoundDriver.Instance.GetIdSub(id));
		} else {
			return false;
		}
	}
	
	public static bool IsPlayingSe(string id)
	{
		if (SoundDriver.Instance != null) {
			return SoundDriver.Instance.IsPlayingSeSub(id);
		} else {
			return false;
		}
	}
	
	//---private
	
	private void LoadAudioClipSub(string fileName)
	{
		// Loading a different file discards both old dictionaries before rebuilding them.
		if (soundListFileName == fileName) {
			return;
		}
		soundListFileName	= fileName;
		audioFiles 			= new Dictionary<string, string>();
		audioClips 			= new Dictionary<string, AudioClip>();
		
		
		idxRes = new File<IdxRes_SoundData>("IdxRes/" + fileName);
		for (int max = idxRes.Count, i = 0; i < max; i++)
		{
			string id 		= idxRes[i][0].id;
			string audio 	= idxRes[i][0].audio;
			// If an id appears more than once, the last row wins.
			audioFiles[id] 	= audio;
			
			// Each distinct path is loaded only once, even when many ids share it.
			if (!audioClips.ContainsKey(audio))
			{
				AudioClip clip 		= Resources.Load(audio, typeof(AudioClip)) as AudioClip;
				audioClips[audio] 	= clip;
			}
		}
		
		Debug.Log("se num:" + audioFiles.Count + " clip num:" + audioClips.Count);
	}
	
	private bool PlayVoiceSub(string id, float volume, float delay = 0)
	{
		// The id may be a table id or a resource path used directly. If neither is known, this
		// returns false and leaves the current voice alone.
		string audio = id;
		if (audioFiles.ContainsKey(id)) {
			audio = audioFiles[id];
		}
		if (!audioClips.ContainsKey(audio)) {
			return false;
		}
		
		// Final volume is SoundMgr's voice level times the row volume, for example 0.7 × 0.5 =
		// 0.35.
		audioSourceVoice.volume = SingletonMonoBehaviour<SoundMgr>.Instance.volumeVoice * volume;
		
		// Only one voice plays at a time, and a new one stops the old.
		audioSourceVoice.Stop();
		audioSourceVoice.clip = audioClips[audio];
		if(delay == 0) 
		{
			audioSourceVoice.Play();
		}else{
			audioSourceVoice.PlayDelayed(delay);
		}
		// Any pending finished callback is cleared here, so SetOnVoiceFinished has to be called
		// after starting the voice.
		onFinished = null;
		return true;
	}
	
	private bool PlaySeSub(string id, float volume, bool isOneShot = true)
	{
		string audio = id;
		if (audioFiles.ContainsKey(id)) {
			audio = audioFiles[id];
		}
		if (!audioClips.ContainsKey(audio)) {
			return false;
		}
		
		// For example, an SE level of 0.5 and a row volume of 0.8 give 0.4.
		volume = SingletonMonoBehaviour<SoundMgr>.Instance.volumeSe * volume;
		if (isOneShot)
		{
			// A one-shot does not set the source's clip, so IsPlayingSeSub's clip comparison does
			// not match one-shot sounds.
			audioSourceSe.PlayOneShot(audioClips[audio], volume);
			
		} else {
			// A non-one-shot play replaces the source clip and volume and restarts playback.
			audioSourceSe.volume	= volume;
			audioSourceSe.clip 		= audioClips[audio];
			audioSourceSe.Play();
			
		}
		return true;
	}
	
	private void SetVoiceVolumeSub(float volume)
	{
		// The next voice play overwrites this with SoundMgr's level times the row volume.
		audioSourceVoice.volume = volume;
	}
	
	private void SetSeVolumeSub(float volume)
	{
		// One-shot plays do not reset the source volume, so this value lasts until the next
		// non-one-shot play.
		audioSourceSe.volume = volume;
	}
	
	private bool IsPlayingVoiceSub(string id)
	{
		if(string.IsNullOrEmpty(id)) {
			return audioSourceVoice.isPlaying;
		}
		
		if (!audioFiles.ContainsKey(id)) {
			return false;
		}
		
		string audio = audioFiles[id];
		// True only if the source's current clip is this id's clip. Any other id that shares the
		// same path also matches.
		if (audioSourceVoice.clip != audioClips[audio]) {
			return false;
		}
		return audioSourceVoice.isPlaying;
	}

	private bool IsPlayingSeSub(string id)
	{
		if(string.IsNullOrEmpty(id)) {
			return audioSourceSe.isPlaying;
		}
		
		if (!audioFiles.ContainsKey(id)) {
			return false;
		}
		
		string audio = audioFiles[id];
		if (audioSourceSe.clip != audioClips[audio]) {
			return false;
		}
		return audioSourceSe.isPlaying;
	}
	
	/// <summary>
	/// The delay is passed to PlayDelayed in seconds.
	/// </summary>
	internal static bool PlayVoiceDelayed(int id, float delay) {
		
		if (SoundDriver.Instance == null) {
			return false;
		}
		return SoundDriver.Instance.PlayVoiceSub(SoundDriver.Instance.GetIdSub(id), SoundDriver.Instance.GetVolumeSub(id), delay);
	}
	
	private System.Action onFinished;
	
	public void SetOnVoiceFinished(System.Action callback)
	{
		onFinished = callback;
	}
	
	private void Update()
	{
		// Checked every frame, the callback runs once, and right away if the voice is not playing
		// when it is set.
		if (onFinished != null && !audioSourceVoice.isPlaying) {
			onFinished();
			onFinished = null;
		}
	}
}
