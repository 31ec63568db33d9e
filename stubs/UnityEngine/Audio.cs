// Stand-in for the engine's audio (AudioSource, AudioClip): there is no sound here. A source
// "plays" its clip for the clip's length on the frame clock (a looping one until stopped), and
// every sound started is recorded in AudioSource.played for the host to inspect.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; internal set; } = 1f;
	}

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		/// <summary>A sound that was started: its clip's name, the volume it plays at, and whether it was a one-shot.</summary>
		public class Played
		{
			public string clip;
			public float volume;
			public bool oneShot;
		}

		/// <summary>Every sound started on any source, in order.</summary>
		public static List<Played> played = new List<Played>();

		float startTime;
		bool playing;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;

		/// <summary>Seconds since the clip started playing.</summary>
		public float time { get { return playing ? Mathf.Max(0f, Time.time - startTime) : 0f; } }

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Time.time < startTime + clip.length); }
		}

		public void Play() { PlayDelayed(0f); }
		public void PlayDelayed(float delay)
		{
			if (clip == null) return;
			playing = true;
			startTime = Time.time + delay;
			played.Add(new Played { clip = clip.name, volume = volume });
		}
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null) played.Add(new Played { clip = clip.name, volume = volume * volumeScale, oneShot = true });
		}
	}
}
