/*
 * Full-screen color fade run by a small state machine over eProc. StartFadeIn or StartFadeOut
 * activates the children, resets the sprite with Init, starts a countdown from fadeSeconds and
 * sets the state; Update then counts down by Time.deltaTime and sets the sprite alpha from the
 * remaining fraction. At zero, OnFadeInEnd or OnFadeOutEnd stops updates, moves to the matching
 * Halt state and runs the one-shot callback. A finished fade-in also deactivates the children and
 * restores the default color and duration; a finished fade-out leaves the screen covered.
 */
using UnityEngine;
using System;

public class FadeObject_Color : MonoBehaviour {
	public GameObject m_fadeSprite;

	private float m_fadeSeconds;

	public float fadeSeconds
	{
		get 
		{ 
			return m_fadeSeconds; 
		}
		set 
		{ 
			m_fadeSeconds = value; 
		}
	}

	private float m_defaultFadeSeconds = 0.5f;

	public float defaultFadeSeconds
	{
		get
		{
			return m_defaultFadeSeconds; 
		}
		set
		{
			m_defaultFadeSeconds = value; 
		}
	}

	/// <summary>
	/// The countdown start is kept separately so alpha stays remaining / start even if fadeSeconds
	/// changes during a fade.
	/// </summary>
	private float m_fadeSecondsStart;
	private float m_fadeSecondsLeft;
	
	public float fadeSecondsLeft
	{
		get
		{
			return m_fadeSecondsLeft; 
		}
	}

	private Color m_color = new Color(0,0,0);

	public Color color
	{
		get
		{
			return m_color; 
		}
		set
		{
			m_color = value; 
		}
	}

	private Color m_defaultColor = new Color(0,0,0);

	public Color defaultColor
	{
		get
		{
			return m_defaultColor; 
		}
		set
		{
			m_defaultColor = value; 
		}
	}

	private bool m_isStop;

	public bool isStop
	{
		get
		{
			return m_isStop; 
		}
		set
		{
			m_isStop = value; 
		}
	}

	public void Instantiate()
	{
    }

	public bool isRunningFadeIn{
		get
		{
			return m_proc == eProc.FadeIn;
		}
	}

	public bool isRunningFadeOut{
		get
		{
			// Also true after a fade-out has finished, because FadeOutHalt counts as running.
			return m_proc == eProc.FadeOut || m_proc == eProc.FadeOutHalt;
		}
	}

	public bool isEndFadeIn{
		get
		{
			return m_proc == eProc.FadeInHalt;
		}
	}

	public bool isEndFadeOut{
		get
		{
			return m_proc == eProc.FadeOutHalt;
		}
	}

	private void ClearFadeStatus()
	{
		m_proc = eProc.Nop;
	}
	
	private enum eProc
	{ 
		Nop,
		FadeIn,
		FadeInHalt,
		FadeOut,
		FadeOutHalt,
	}

	private eProc m_proc;
	private Action m_onFinished;

	public void Init()
	{
		// Sets the sprite scale and paints it opaque in the current color, so a fade begins from
		// full cover until SetColorAlpha changes it.
		m_fadeSprite.transform.localScale = new Vector3( 5f, 1f, 5f );
		
		Color col = m_color;
		col.a = 1.0f;
		
		m_fadeSprite.renderer.material.color = col;
	}
	// Use this for initialization
	void Start () {
		m_color = m_defaultColor;
		m_fadeSeconds = m_defaultFadeSeconds;
	}
	
	// Update is called once per frame
	void Update () {
		if (m_isStop) {
			return;
		}
		
		switch (m_proc) {
			case eProc.Nop:         break;
			case eProc.FadeInHalt:  break;
			case eProc.FadeOutHalt: break;
			case eProc.FadeIn:
				// Clamping to zero makes the last frame write exactly alpha 0 (or 1 for fade-out)
				// and lets the equality test end the fade.
				if (m_fadeSecondsLeft < 0)
					m_fadeSecondsLeft = 0;
				// With fadeSeconds 0.5 and 0.2 s gone, 0.3 s remain: fade-in alpha is 0.6 and
				// fade-out alpha is 0.4.
				SetColorAlpha (m_fadeSecondsLeft/m_fadeSecondsStart);
				// The end is checked before subtracting, so the fade ends one frame after the
				// countdown reaches zero.
				if (m_fadeSecondsLeft == 0) {
					OnFadeInEnd ();
				} else {
					m_fadeSecondsLeft -= Time.deltaTime;
				}
			break;
			case eProc.FadeOut:
				if (m_fadeSecondsLeft < 0)
					m_fadeSecondsLeft = 0;
				SetColorAlpha (1.0f - (m_fadeSecondsLeft/m_fadeSecondsStart));
				if (m_fadeSecondsLeft == 0) {
					OnFadeOutEnd ();
				} else {
					m_fadeSecondsLeft -= Time.deltaTime;
				}
			break;
		}
	}

	private void OnFadeInEnd()
	{
		isStop = true;
		DisableWithChild (transform, false);
		m_color = m_defaultColor;
		m_fadeSeconds = m_defaultFadeSeconds;
		// Halt states do nothing in Update, so the sprite keeps its last alpha until a new fade
		// starts.
		m_proc = eProc.FadeInHalt;

		// コールバックを呼ぶ
		// Cleared before the call, so a later Hide does not run it again.
		Action onFinished = m_onFinished;
		m_onFinished = null;
		if( onFinished != null ){
			onFinished();
		}
	}

	private void OnFadeOutEnd()
	{
		isStop = true;
		m_fadeSeconds = m_defaultFadeSeconds;
		m_proc = eProc.FadeOutHalt;

		// コールバックを呼ぶ
		Action onFinished = m_onFinished;
		m_onFinished = null;
		if( onFinished != null ){
			onFinished();
		}
	}

	/// <summary>
	/// フェードイン開始
	/// 切り替える場合は指定のフェード時間（fadeSeconds）に設定しておくこと。
	/// </summary>
	public void StartFadeIn( Action onFinished=null)
	{
		// A new fade replaces any pending callback, so a fade cut short by another never calls its
		// first callback.
		m_onFinished = onFinished;

		EnableWithChild (transform, false);
		Init ();
		m_fadeSecondsLeft = m_fadeSecondsStart = m_fadeSeconds;
		m_isStop = false;
		SetColorAlpha (1.0f);
		m_proc = eProc.FadeIn;
		// A zero or negative duration finishes at once, which also keeps Update from dividing by a
		// zero start value.
		if( m_fadeSeconds <= 0 )
		{
			SetColorAlpha (0.0f);
			OnFadeInEnd();
		}
	}

	/// <summary>
	/// フェードアウト開始
	/// 切り替える場合は指定のフェード時間（fadeSeconds）に設定しておくこと
	/// </summary>
	public void StartFadeOut( Action onFinished=null)
	{
		m_onFinished = onFinished;

		EnableWithChild (transform, false);
		Init ();
		m_fadeSecondsLeft = m_fadeSecondsStart = m_fadeSeconds;
		m_isStop = false;
		SetColorAlpha (0.0f);
		m_proc = eProc.FadeOut;
		if( m_fadeSeconds <= 0 )
		{
			SetColorAlpha (1.0f);
			OnFadeOutEnd();
		}
	}

	/// <summary>
	/// フェードイン終了状態にする
	/// </summary>
	public void Hide()
	{
		// Runs the fade-in end directly: children are hidden, defaults restored and any pending
		// callback is called.
		OnFadeInEnd ();
	}

	private void SetColorAlpha( float alpha )
	{
		m_color.a = alpha;
		m_fadeSprite.renderer.material.color = m_color;
	}

	/// <summary>
	/// 特定の gameObject とその child を再起処理して active を設定
	/// </summary>
	private void DisableWithChild (Transform target, bool isDisableTarget) 
	{
		if (target) 
		{
			if (isDisableTarget) 
			{
				target.gameObject.SetActive(false);
			} 
			else 
			{
				int childNum = target.childCount;
				for (int i = 0; i < childNum; i++)
				{
					DisableWithChild (target.GetChild (i), true);
				}
			}
		}
		
	}

	private void EnableWithChild (Transform target, bool isEnableTarget) 
	{
		if (target) 
		{
			if (isEnableTarget) 
			{
				target.gameObject.SetActive(true);
			} 
			else 
			{
				int childNum = target.childCount;
				for (int i = 0; i < childNum; i++)
				{
					EnableWithChild (target.GetChild (i), true);
				}
			}
		}
		
	}
}
