/*
 * Holds the viewer's global switches and draws toggles for them. The UI toggle is drawn before the
 * early return, so it stays on screen, and its isDispGUI flag also hides the other scripts' GUI.
 * Update applies the shadow flag to the light every frame and, when enabled, spins the light about
 * its up axis.
 */
using UnityEngine;

public class AnimationViewerEnvironment : SingletonMonoBehaviour<AnimationViewerEnvironment> {
	
	public Light dirlight;
	
	public bool isShadow;
	public bool isLightRot;
	
	public bool isDispGUI;
	
	// Use this for initialization
	void Start () {
	}
	
	void Update () {
		if(isShadow)
			this.dirlight.shadows = LightShadows.Hard;
		else
			this.dirlight.shadows = LightShadows.None;
		
		if(isLightRot){
			// Rotate takes degrees, so this turns the light by PI/360, about 0.0087 degrees, per
			// frame, and the speed depends on frame rate.
			this.dirlight.transform.Rotate(Vector3.up, Mathf.PI/360);
		}
	}
	
	void OnGUI(){
		GUI.skin = SingletonMonoBehaviour<AnimationViewer>.Instance.skin;
		
		float boxwidth = 180f;
		
		float toggleheight = 40.0f;
		
		Rect check = new Rect(30.0f, Screen.height - toggleheight - 20.0f, 60.0f, toggleheight);
		GUI.Box(check, string.Empty);
		this.isDispGUI = GUI.Toggle(check, isDispGUI, "UI");
		
		//チェック用
		if(!isDispGUI) return;
		
		GUI.Box(new Rect(Screen.width - boxwidth, 0.0f, boxwidth, 100.0f), string.Empty);
		
		float margin = 10.0f;
		Rect isshadow = new Rect(Screen.width - boxwidth, margin, boxwidth, toggleheight);
		this.isShadow = GUI.Toggle(isshadow, this.isShadow, "Shadow");
		
		margin += toggleheight;
		Rect islight = new Rect(Screen.width - boxwidth, margin, boxwidth, toggleheight);
		this.isLightRot = GUI.Toggle(islight, this.isLightRot, "LightRotate");
		
	}
}
