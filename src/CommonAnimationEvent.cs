/*
 * Receives animation events: Disable hides the object, and OnFinished passes the object to
 * onFinished when a listener is set. The Animator is fetched on first use and cached.
 */
using UnityEngine;

public class CommonAnimationEvent : MonoBehaviour {
	//-------------------------
	// Animationコールバック受信
	//-------------------------
	
	Animator m_animator;
	public Animator animator{ get {
			if (!m_animator) {
				m_animator = GetComponent<Animator>();
			}
			return m_animator;
		}
	}
	
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onFinished;	// 終了
	
	// アニメーション終了
	public void Disable(){
		gameObject.SetActive( false );
	}
	public void OnFinished()
	{
		Debug.Log("CommonAnimationEvent called OnFinished()");
		if (onFinished != null) onFinished(gameObject);
	}
}
