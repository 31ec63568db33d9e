/*
 * Lets the user step through and play the animation clips of one character chosen at runtime.
 * Start picks a target, ResetCharaData gathers its clip names and moves the camera target over it,
 * and Update rebuilds that data whenever another script swaps TargetChara. OnGUI cycles an index
 * through the clip list and plays or cross-fades the chosen clip. Its buttons and the FPS object
 * are hidden when the environment's UI toggle is off.
 */
using UnityEngine;
using System.Collections;

public class AnimationViewer : SingletonMonoBehaviour<AnimationViewer> {
	
	public GUISkin skin;
	public Transform cameraTarget;
#region publicAnimationChara
	public Transform TargetChara;
#endregion

	public GameObject fps;
	
#region charaData
	
	Animation anim;
	ArrayList anims = new ArrayList();
	
	int animId;
	string Currentanim;
	
	CameraScript camscr;
	
	Transform chara;
	
#endregion
	
	
	void Start () {
		if(TargetChara == null){
			Animation[] charas = (Animation[])FindObjectsOfType(typeof(Animation));
			if(charas.Length > 0)
				TargetChara = charas[0].transform;
			else{
				Debug.LogWarning("AnimationのあるGameObjectが存在しません。");
				enabled = false;
				return;
			}
		}
		
		camscr = Camera.main.GetComponent<CameraScript>();
		camscr.SetTarget(cameraTarget);
		ResetCharaData();
	}
	
	void ResetCharaData(){
		if(TargetChara.animation == null){
			Debug.Log("指定のオブジェクトにAnimationがありません");
			// Restoring the previous character makes Update see no change on the next frame, so
			// the rejected object is not retried every frame.
			TargetChara = chara;
			return ;
		}
		
		anim = TargetChara.animation;
		
		anims.Clear();
		foreach(AnimationState state in anim){
			anims.Add(state.name);
		}
		
		animId = 0;
		Currentanim = (string)anims[animId];
		
		
		// Update compares this stored reference against TargetChara to notice when another script
		// swaps the character.
		chara = TargetChara;
		float targety = cameraTarget.position.y;
		Vector3 targetpos = TargetChara.position;
		// Only x and z follow the character, and the camera target keeps its own height.
		targetpos.y = targety;
		cameraTarget.position = targetpos;
	}
	
	void Update () {
		camscr.SetTarget(cameraTarget);
		if(chara != TargetChara){
			Debug.Log("Change:"+TargetChara.name);
			ResetCharaData();
		}
		
		if(fps != null)
			fps.SetActive(SingletonMonoBehaviour<AnimationViewerEnvironment>.Instance.isDispGUI);
	}
	
#region AnimControl
	/// <summary>
	/// Out-of-range IDs wrap around: with 3 clips, 3 becomes 0 and -1 becomes 2.
	/// </summary>
	void IdChange(int ID){
		animId = ID;
		if(ID >= anims.Count)
			animId = 0;
		else if(ID < 0)
			animId = anims.Count-1;
		Currentanim = (string)anims[animId];
	}
#endregion
	
	
#region GUI
	void OnGUI () {
		GUI.skin = skin;
		//チェック用
		if(!SingletonMonoBehaviour<AnimationViewerEnvironment>.Instance.isDispGUI) return;
		
		float h = 50f;
		float fh = 90;
		float ah = 190f;
		float fw = 180f;
		
		//AnimationChangeボタン
		if(GUI.Button(new Rect(Screen.width-fw-h*2.0f-25.0f, Screen.height-ah-10f, h, ah), "<")){
			IdChange(animId-1);
		}else if(GUI.Button(new Rect(Screen.width-h-5.0f, Screen.height-ah-10f, h, ah), ">")){
			IdChange(animId+1);
		}else if(GUI.Button(new Rect(Screen.width-fw-h-15f, Screen.height-(fh+10f)*2.0f, fw, fh), Currentanim)){
			anim.Play(Currentanim);
		}else if(GUI.Button(new Rect(Screen.width-fw-h-15f, Screen.height-fh-10f, fw, fh), "CrossFade")){
			anim.CrossFade(Currentanim);
		}
	}
#endregion
}
