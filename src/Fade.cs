/*
 * Creates one shared FadeObject_Color from the FadeObject_Color resource on first access, runs its
 * Init, and keeps it across scene loads.
 */
using UnityEngine;

public class Fade
{
	private static FadeObject_Color m_fadeObject = null;
	public static FadeObject_Color fadeObject
	{
		get
		{
			if( m_fadeObject == null ){
                m_fadeObject = ((GameObject)GameObject.Instantiate(Resources.Load("FadeObject_Color"))).GetComponent<FadeObject_Color>();
				m_fadeObject.Init();
				GameObject.DontDestroyOnLoad ( m_fadeObject );
				
			}
			return m_fadeObject;
		}
	}
}
