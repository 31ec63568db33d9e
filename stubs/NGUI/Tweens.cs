// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenScale, TweenAlpha, TweenColor,
// AnimationOrTween.Direction): while enabled, a tween waits its delay, then runs its factor over
// duration on the frame clock, applying its value each Update; at the end (style Once) it disables
// itself and runs onFinished with UITweener.current set.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AnimationOrTween
{
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
}

namespace UnityEngine
{
	/// <summary>The engine's curve type as the tweens hold it; here it is always the straight line.</summary>
	[Serializable]
	public class AnimationCurve
	{
		/// <summary>
		/// In Unity, Evaluate gives the curve's value at that time from its keys; this stub has no
		/// keys and returns the time unchanged, so a tween's animationCurve never reshapes the
		/// eased factor that Sample passes through it.
		/// </summary>
		public float Evaluate(float time) { return time; }
	}
}

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }

	/// <summary>The tween whose onFinished is running.</summary>
	public static UITweener current = null;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public AnimationCurve animationCurve = new AnimationCurve();
	public bool ignoreTimeScale = true;
	public float delay;
	public float duration = 1f;
	public bool steeperCurves;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	[SerializeField] float mFactor;
	[SerializeField] int mDirection = 1;
	bool mStarted;
	float mDelayLeft;

	const float Epsilon = 1e-4f;

	/// <summary>How far along the tween is, from 0 to 1.</summary>
	public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }
	public AnimationOrTween.Direction direction
	{
		get { return mDirection < 0 ? AnimationOrTween.Direction.Reverse : AnimationOrTween.Direction.Forward; }
	}

	void Update()
	{
		float dt = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		if (!mStarted) {
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f) {
			mDelayLeft -= dt;
			if (mDelayLeft > Epsilon) return;
			dt = Mathf.Max(0f, -mDelayLeft);
			mDelayLeft = 0f;
		}
		mFactor += duration > 0f ? mDirection * dt / duration : mDirection;

		if (style == Style.Loop) {
			if (mFactor > 1f) mFactor -= Mathf.FloorToInt(mFactor);
			else if (mFactor < 0f) mFactor += Mathf.CeilToInt(-mFactor);
		}
		else if (style == Style.PingPong) {
			if (mFactor > 1f) { mFactor = Mathf.Max(0f, 2f - mFactor); mDirection = -1; }
			else if (mFactor < 0f) { mFactor = Mathf.Min(1f, -mFactor); mDirection = 1; }
		}
		else if (mDirection > 0 ? mFactor >= 1f - Epsilon : mFactor <= Epsilon) {
			mFactor = mDirection > 0 ? 1f : 0f;
			Sample(mFactor, true);
			enabled = false;
			UITweener previous = current;
			current = this;
			try { EventDelegate.Execute(onFinished); }
			finally { current = previous; }
			return;
		}
		Sample(mFactor, false);
	}

	/// <summary>Applies the tween's value at the given factor, through its method's curve.</summary>
	public void Sample(float factor, bool isFinished)
	{
		float f = Mathf.Clamp01(factor);
		float v = Ease(f);
		if (steeperCurves && (method == Method.EaseIn || method == Method.EaseOut || method == Method.EaseInOut)) v = Ease(v);
		OnUpdate(animationCurve != null ? animationCurve.Evaluate(v) : v, isFinished);
	}

	float Ease(float f)
	{
		switch (method) {
			case Method.EaseIn: return 1f - Mathf.Cos(f * Mathf.PI / 2f);
			case Method.EaseOut: return Mathf.Sin(f * Mathf.PI / 2f);
			case Method.EaseInOut: return (1f - Mathf.Cos(f * Mathf.PI)) / 2f;
			case Method.BounceIn: return 1f - Bounce(1f - f);
			case Method.BounceOut: return Bounce(f);
			default: return f;
		}
	}

	static float Bounce(float f)
	{
		if (f < 1f / 2.75f) return 7.5625f * f * f;
		if (f < 2f / 2.75f) { f -= 1.5f / 2.75f; return 7.5625f * f * f + 0.75f; }
		if (f < 2.5f / 2.75f) { f -= 2.25f / 2.75f; return 7.5625f * f * f + 0.9375f; }
		f -= 2.625f / 2.75f;
		return 7.5625f * f * f + 0.984375f;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Play(bool forward)
	{
		mDirection = forward ? 1 : -1;
		enabled = true;
	}
	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	/// <summary>Back to the start of the current direction (the delay runs again), value applied.</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0 ? 1f : 0f;
		Sample(mFactor, false);
	}

	public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
	public void SetOnFinished(EventDelegate del) { EventDelegate.Set(onFinished, del); }
	public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }
	public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }
	public void RemoveOnFinished(EventDelegate del) { EventDelegate.Remove(onFinished, del); }

	/// <summary>The object's tween of that type (added if missing), set to play forward from its start over duration.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDirection = 1;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}

	protected static T Begin<T>(GameObject go, float duration, Action<T> setRange) where T : UITweener
	{
		T comp = Begin<T>(go, duration);
		setRange(comp);
		if (duration <= 0f) {
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

/// <summary>Tweens transform.localPosition.</summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		return Begin<TweenPosition>(go, duration, t => { t.from = t.value; t.to = pos; });
	}
}

/// <summary>Tweens transform.localScale.</summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		return Begin<TweenScale>(go, duration, t => { t.from = t.value; t.to = scale; });
	}
}

/// <summary>Tweens the alpha of the object's widget or panel.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get { UIRect r = GetComponent<UIRect>(); return r != null ? r.alpha : 1f; }
		set { UIRect r = GetComponent<UIRect>(); if (r != null) r.alpha = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		return Begin<TweenAlpha>(go, duration, t => { t.from = t.value; t.to = alpha; });
	}
}

/// <summary>Tweens the colour of the object's widget.</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	public Color value
	{
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color : Color.white; }
		set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		return Begin<TweenColor>(go, duration, t => { t.from = t.value; t.to = color; });
	}
}
