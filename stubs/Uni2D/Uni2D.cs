// Stand-in for the Uni2D sprite plug-in (Uni2DSprite, its sprite data and sprite animation,
// Uni2DAnimationEvent): nothing is drawn. The sprite's size (SpriteData) and its animation's clip
// count come from the layout; a played clip ends after ClipLength seconds on the frame clock,
// counted in the Uni2DSprite's Update while its object is active, and then onAnimationEndEvent runs.
using System;
using UnityEngine;

/// <summary>The sprite's size in its own units.</summary>
[Serializable]
public class Uni2DSpriteData
{
	public float spriteWidth;
	public float spriteHeight;
}

/// <summary>What onAnimationEndEvent receives: the clip that ended.</summary>
public class Uni2DAnimationEvent
{
	public readonly int clipIndex;
	public Uni2DAnimationEvent(int clipIndex) { this.clipIndex = clipIndex; }
}

[Serializable]
public class Uni2DSpriteAnimation
{
	/// <summary>Seconds one clip plays.</summary>
	public const float ClipLength = 0.5f;

	public delegate void AnimationEndEventHandler(Uni2DAnimationEvent animationEvent);

	[SerializeField] int clipCount = 0;
	int clipIndex;
	bool playing;
	float timeLeft;

	/// <summary>Runs when a played clip reaches its end (not when it is stopped).</summary>
	public AnimationEndEventHandler onAnimationEndEvent;

	public int ClipCount { get { return clipCount; } }
	public bool isPlaying { get { return playing; } }
	/// <summary>The clip last played.</summary>
	public int currentClipIndex { get { return clipIndex; } }

	/// <summary>Plays the current clip from its start.</summary>
	public void Play() { Play(clipIndex); }

	/// <summary>Plays the clip from its start; an index outside the clips is ignored.</summary>
	public void Play(int clip)
	{
		if (clip < 0 || clip >= clipCount) return;
		clipIndex = clip;
		playing = true;
		timeLeft = ClipLength;
	}

	public void Stop() { playing = false; }

	internal void Advance(float deltaTime)
	{
		if (!playing) return;
		timeLeft -= deltaTime;
		if (timeLeft > 0f) return;
		playing = false;
		if (onAnimationEndEvent != null) onAnimationEndEvent(new Uni2DAnimationEvent(clipIndex));
	}
}

public class Uni2DSprite : MonoBehaviour
{
	public Uni2DSpriteData SpriteData = new Uni2DSpriteData();
	public Uni2DSpriteAnimation spriteAnimation = new Uni2DSpriteAnimation();

	void Update() { spriteAnimation.Advance(Time.deltaTime); }
}
