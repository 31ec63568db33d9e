// Stand-in for the SpriteStudio player's root component (Script_SpriteStudio_PartsRoot): nothing is
// drawn. AnimationPlay starts a play that lasts PlayLength seconds per PlayTimes on the frame clock,
// counted in Update while the object is active; at its end FunctionPlayEnd(gameObject) is called
// once (its answer is not used here). The animation names that AnimationGetIndexNo looks up are the
// serialized animationNames, set by a layout or a test.
using UnityEngine;

public class Script_SpriteStudio_PartsRoot : MonoBehaviour
{
	/// <summary>Seconds one play lasts.</summary>
	public const float PlayLength = 0.5f;

	public delegate bool PlayEndCallback(GameObject go);

	/// <summary>How many times the next AnimationPlay plays (less than 1 counts as 1).</summary>
	public int PlayTimes = 1;
	/// <summary>The animations, by index; AnimationGetIndexNo finds a name here.</summary>
	public string[] animationNames = new string[0];
	/// <summary>Called once when a play ends.</summary>
	public PlayEndCallback FunctionPlayEnd;

	float timeLeft;

	/// <summary>Whether a play is running.</summary>
	public bool isPlaying { get; private set; }
	/// <summary>The index of the animation last played.</summary>
	public int animationIndex { get; private set; }

	public void AnimationPlay() { AnimationPlay(animationIndex); }

	public void AnimationPlay(int index)
	{
		animationIndex = index;
		timeLeft = PlayLength * Mathf.Max(1, PlayTimes);
		isPlaying = true;
	}

	/// <summary>The index of the named animation, or -1.</summary>
	public int AnimationGetIndexNo(string name) { return System.Array.IndexOf(animationNames, name); }

	void Update()
	{
		if (!isPlaying) return;
		timeLeft -= Time.deltaTime;
		if (timeLeft > 0f) return;
		isPlaying = false;
		if (FunctionPlayEnd != null) FunctionPlayEnd(gameObject);
	}
}
