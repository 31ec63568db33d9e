/*
 * Plays looping background music from one instance that survives scene loads, with volume always
 * set to SoundMgr's BGM setting times 0.3. Play(name) loads a clip from Resources only when a
 * different clip is asked for; asking for the current clip restarts it if stopped, or cancels a
 * running fade if playing. Stop fades the volume to zero over about 30 frames and then stops, and
 * each Play cancels that fade first.
 */
using UnityEngine;
using System.Collections;

public class BgmPlayer : SingletonMonoBehaviour<BgmPlayer> {
	private readonly float DEFAULT_VOLUME = 0.3f;
	
	protected override void Awake() {
		// CheckInstance from the base class decides whether this object carries on; when it
		// returns false nothing is set up here.
		if (CheckInstance())  {
			DontDestroyOnLoad(this.gameObject);

			Initialize();
		}
	}

	void OnDestroy() {
		Destroy(this.gameObject);
	}

	void Initialize() {
		if (!audio) gameObject.AddComponent<AudioSource>();
		audio.loop = true;
		audio.volume = SoundMgr.Instance.volumeBgm * DEFAULT_VOLUME;
	}

	//----------------------
	// 音量調整
	//----------------------
	public void SetVolume() {
		audio.volume = SoundMgr.Instance.volumeBgm * DEFAULT_VOLUME;
		// Lets the options volume act as on/off: 0 stops the track, and moving from 0 to e.g. 0.5
		// gives 0.15 and starts it again.
		if (audio.volume > 0f && !audio.isPlaying) {
			audio.Play();
		}
		else
		if (audio.volume == 0f && audio.isPlaying) {
			audio.Stop();
		}
	}

	//----------------------
	// 再生
	//----------------------
	internal void Play() {
		// A fade still running from Stop would lower and then stop the new music.
		StopAllCoroutines();
		if (!audio) Initialize();
		audio.volume = SoundMgr.Instance.volumeBgm * DEFAULT_VOLUME;
		audio.Play();
	}

	//----------------------
	// 再生
	// パラメータ指定
	//----------------------
	internal void Play(string bgmName) {
		if (audio && audio.clip && audio.clip.name == bgmName) {
			if (!audio.isPlaying) Play();
			else { StopAllCoroutines(); audio.volume = SoundMgr.Instance.volumeBgm * DEFAULT_VOLUME; }
			return;
		}

		if (audio) {
			audio.Stop();
			audio.clip = Resources.Load<AudioClip>(bgmName);
			Play();
		}
	}

	//----------------------
	// 停止
	// フェード
	//----------------------
	public void Stop() {
		if (audio && audio.isPlaying) {
			StartCoroutine(StopFade(30));
		}
	}

	IEnumerator StopFade(float frame) {
		float volume = audio.volume;
		while (audio.volume > 0.0f) {
			// The step is a fixed share of the starting volume, e.g. 0.3/30 = 0.01 per frame, so
			// zero is reached in about 30 frames; Clamp01 stops it going negative.
			audio.volume = Mathf.Clamp01(audio.volume - volume/frame);
			yield return null;
		}
		audio.volume = 0.0f;
		audio.Stop();
	}
	
	//----------------------
	// 再生されているかどうか
	//----------------------
	internal bool IsPlaying(string bgmName) {
		if (!audio || !audio.clip || audio.clip.name != bgmName) return false;
		return audio.isPlaying;
	}
}
