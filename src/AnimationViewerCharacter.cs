/*
 * Draws arrows that cycle through this object's children and hand the chosen one to the
 * AnimationViewer as its target, which the viewer picks up on its next Update. The child list is
 * taken once in Start, so children added later are not offered.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationViewerCharacter : MonoBehaviour {
	List<GameObject> charas;
	
	AnimationViewer viewer;
	int index;
	
	void Start () {
		viewer = GameObject.Find("AnimationViewer").GetComponent<AnimationViewer>();
		
		charas = new List<GameObject>();
		for(int i=0;transform.childCount>i;i++){
			charas.Add(transform.GetChild(i).gameObject);
		}
		
		index = 0;
	}
	
	void Update () {
	}
	
#region ChangeChara
	
	/// <summary>
	/// The index wraps around: with 4 children, stepping back from 0 gives 3.
	/// </summary>
	void CharaChange(int plus){
		index += plus;
		if(index < 0)
			index = charas.Count-1;
		else if(index >= charas.Count)
			index = 0;
		viewer.TargetChara = charas[index].transform;
	}
	
#endregion
	
	void OnGUI () {
		//チェック用
		if(!SingletonMonoBehaviour<AnimationViewerEnvironment>.Instance.isDispGUI) return;
		
		GUI.skin = viewer.skin;
		
		float margin = 25.0f;
		float y = 125.0f;
		
		float iw = 50f;
		float fh = 90f;
		float fw = 150f;
		
		//Change
		if(GUI.Button(new Rect(margin, y-fh, iw, fh), "<")){
			CharaChange(-1);
		}else if(GUI.Button(new Rect(margin+iw+fw+20, y-fh, iw, fh), ">")){
			CharaChange(1);
		}
		GUI.Box(new Rect(margin+iw+10, y-fh, fw, fh), charas[index].name);
	}
}
