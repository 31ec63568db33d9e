// Stand-in for the engine's legacy Animation component, its AnimationStates and Light. Nothing is
// animated or lit: an Animation holds the clips the scene gave it (the serialized names in
// "clips", which the host sets with EngineHost.Bind) and keeps which of them play; a played clip
// ends after ClipLength seconds; CrossFade starts the clip and lets the others fade out over its
// fade length. A Light keeps its shadow setting.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class AnimationState
	{
		public string name { get; internal set; }
	}

	public class Animation : Behaviour, IEnumerable
	{
		/// <summary>How long every clip plays, in seconds.</summary>
		public const float ClipLength = 0.5f;

		[SerializeField] string[] clips = new string[0];
		readonly Dictionary<string, float> endTimes = new Dictionary<string, float>();

		/// <summary>The clips' states, in the order the scene lists them.</summary>
		public IEnumerator GetEnumerator()
		{
			return clips.Select(c => new AnimationState { name = c }).GetEnumerator();
		}

		public bool isPlaying { get { return endTimes.Values.Any(t => t > Time.time); } }
		public bool IsPlaying(string name) { float t; return endTimes.TryGetValue(name, out t) && t > Time.time; }

		/// <summary>Plays the default clip, the first of the clips; false when there is none.</summary>
		public bool Play() { return clips.Length > 0 && Play(clips[0]); }

		/// <summary>Stops every other clip and plays this one; false when there is no such clip.</summary>
		public bool Play(string animation)
		{
			if (!clips.Contains(animation)) return false;
			endTimes.Clear();
			endTimes[animation] = Time.time + ClipLength;
			return true;
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f); }
		public void CrossFade(string animation, float fadeLength)
		{
			if (!clips.Contains(animation)) return;
			foreach (string other in endTimes.Keys.ToList())
				if (other != animation) endTimes[other] = Mathf.Min(endTimes[other], Time.time + fadeLength);
			endTimes[animation] = Time.time + ClipLength;
		}
	}

	public enum LightShadows { None, Hard, Soft }

	public class Light : Behaviour
	{
		public LightShadows shadows = LightShadows.None;
	}

	public partial class Component
	{
		public Animation animation { get { return GetComponent<Animation>(); } }
	}
}
