// Stand-in for NGUI's interaction components (UIButtonColor, UIButton, UIEventTrigger,
// UIPlayAnimation, UIProgressBar, UISlider, UIScrollBar, UIInput, UIScrollView, UIDragScrollView).
// They act on the NGUI messages (OnPress, OnClick) that UICamera delivers to their object.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	/// <summary>The object whose widget shows the state's colour; this object unless set.</summary>
	public GameObject tweenTarget;
	public Color hover = Color.white;
	public Color pressed = new Color(0.75f, 0.75f, 0.75f, 1f);
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	[SerializeField] Color mDefaultColor = Color.white;
	[SerializeField] State mState = State.Normal;
	[SerializeField] bool mIsEnabled = true;
	bool mInitDone;

	/// <summary>The normal colour; the target widget's own colour unless set.</summary>
	public Color defaultColor { get { Init(); return mDefaultColor; } set { Init(); mDefaultColor = value; } }
	public State state { get { return mState; } set { SetState(value, false); } }

	/// <summary>Whether the button takes clicks; setting it moves to the Normal or Disabled state.</summary>
	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set { mIsEnabled = value; SetState(value ? State.Normal : State.Disabled, false); }
	}

	void Awake() { Init(); }

	void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		OnInit();
	}

	protected virtual void OnInit()
	{
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if (w != null) mDefaultColor = w.color;
	}

	/// <summary>Shows the state's colour at once (there is no fading here).</summary>
	public virtual void SetState(State state, bool instant)
	{
		Init();
		mState = state;
		UIWidget w = tweenTarget != null ? tweenTarget.GetComponent<UIWidget>() : null;
		if (w == null) return;
		switch (state) {
			case State.Hover: w.color = hover; break;
			case State.Pressed: w.color = pressed; break;
			case State.Disabled: w.color = disabledColor; break;
			default: w.color = mDefaultColor; break;
		}
	}

	void OnPress(bool isPressed)
	{
		if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false);
	}
}

public class UIButton : UIButtonColor
{
	/// <summary>The button whose onClick is running.</summary>
	public static UIButton current = null;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	protected override void OnInit()
	{
		base.OnInit();
		UISprite s = tweenTarget.GetComponent<UISprite>();
		if (s != null && string.IsNullOrEmpty(normalSprite)) normalSprite = s.spriteName;
	}

	/// <summary>Also shows the state's sprite on the target's UISprite, if one is named.</summary>
	public override void SetState(State state, bool instant)
	{
		base.SetState(state, instant);
		UISprite s = tweenTarget != null ? tweenTarget.GetComponent<UISprite>() : null;
		if (s == null) return;
		string name = state == State.Hover ? hoverSprite : state == State.Pressed ? pressedSprite : state == State.Disabled ? disabledSprite : normalSprite;
		if (string.IsNullOrEmpty(name)) name = normalSprite;
		if (!string.IsNullOrEmpty(name)) s.spriteName = name;
	}

	void OnClick()
	{
		if (!isEnabled) return;
		UIButton previous = current;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = previous; }
	}
}

/// <summary>Runs onPress or onRelease when its object is pressed or released.</summary>
public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();

	void OnPress(bool isPressed) { EventDelegate.Execute(isPressed ? onPress : onRelease); }
}

/// <summary>On a click, "plays" for PlayTime seconds (nothing is animated), then runs onFinished.</summary>
public class UIPlayAnimation : MonoBehaviour
{
	public const float PlayTime = 0.5f;
	/// <summary>The component whose onFinished is running.</summary>
	public static UIPlayAnimation current = null;

	public string clipName;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	void OnClick() { if (enabled) StartCoroutine(Play()); }

	IEnumerator Play()
	{
		yield return new WaitForSeconds(PlayTime);
		UIPlayAnimation previous = current;
		current = this;
		try { EventDelegate.Execute(onFinished); }
		finally { current = previous; }
	}
}

/// <summary>A bar with a value from 0 to 1; onChange runs when the value changes.</summary>
public class UIProgressBar : MonoBehaviour
{
	public delegate void OnDragFinished();

	/// <summary>The bar whose onChange is running.</summary>
	public static UIProgressBar current = null;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	/// <summary>Called when the bar is released (OnPress(false)).</summary>
	public OnDragFinished onDragFinished;
	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			UIProgressBar previous = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = previous; }
		}
	}

	void OnPress(bool isPressed)
	{
		if (!isPressed && onDragFinished != null) onDragFinished();
	}
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UISlider { }

/// <summary>A text field; its value shows on its label, and onChange runs when it changes.</summary>
public class UIInput : MonoBehaviour
{
	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mValue = string.Empty;

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = string.Empty;
			if (value == mValue) return;
			mValue = value;
			if (label != null) label.text = value;
			EventDelegate.Execute(onChange);
		}
	}
}

/// <summary>Nothing scrolls here: positions stay where the scripts put them.</summary>
public class UIScrollView : MonoBehaviour
{
	public void ResetPosition() { }
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
