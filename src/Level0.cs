/*
 * Runs the title screen as a per-frame state machine. It plays a title voice, waits for it to end,
 * and then waits for a touch or click. After that it shows the agreement popup if not yet
 * confirmed, otherwise a news webview if announce is set, and then fades out and loads
 * PreviewHome. FirstConfirm01 and News wait, while the popups' close callbacks set proc to
 * FirstConfirm02.
 */
using System;
using UnityEngine;

public class Level0 : MonoBehaviour
{
	public enum eProc
	{
		WaitVoice,
		WaitTouch,
		FirstConfirm00,
		FirstConfirm01,
		FirstConfirm02,
		News,
		End,
	}

	eProc proc;

	[SerializeField]
	UISprite sprTapStart;

	PopupWindow	popupWindow;

	// Use this for initialization
	void Start ()
	{
		SoundDriver.LoadAudioClip("IdxRes_SoundData");
		int id = (int)IdxResCS.IdxRes_SoundData.eID.TitleCall00;
		if(SingletonMonoBehaviour<TutorialMgr>.Instance.IsFinished(TutorialMgr.eFlags.Ending)){
			// Once the Ending tutorial is finished, one of three consecutive voice IDs starting at
			// TitleCall00 is picked, since the integer Random.Range excludes 3.
			id += UnityEngine.Random.Range(0,3);
		}
		SoundDriver.PlayVoice(id);
		proc = eProc.WaitVoice;
	}

	// Update is called once per frame
	void Update ()
	{
		switch (proc) {
		case eProc.WaitVoice:
			if(!SoundDriver.isPlayingVoice){
				if(sprTapStart){
					sprTapStart.gameObject.SetActive(true);
				}
				proc = eProc.WaitTouch;
			}
			break;
		case eProc.WaitTouch:
			if(Input.touchCount > 1 || Input.GetMouseButton(0)){
				if(sprTapStart){
					sprTapStart.gameObject.SetActive(false);
				}
				proc = eProc.FirstConfirm00;
			}
			break;
		case eProc.FirstConfirm00:
			if(!SingletonMonoBehaviour<StatusMgr>.Instance.isConfirmedAgreement){
				popupWindow = PopupWindow.Instantiate(PopupWindow.eType.FirstConfirm, null);
				popupWindow.InitializeFirstConfirm();
				popupWindow.onFinishedClose = OnFinishedFirstConfirm;
				proc = eProc.FirstConfirm01;
			}else if(KiiDataMgr.kiiData.announce){
				popupWindow = PopupWindow.Instantiate(PopupWindow.eType.Webview, null);
				popupWindow.InitializeNews();
				popupWindow.onFinishedClose = ()=>{
					proc = eProc.FirstConfirm02;
				};
				proc = eProc.News;
			}else{
				proc = eProc.FirstConfirm02;					
			}
			break;
		case eProc.FirstConfirm01:
			break;
		case eProc.FirstConfirm02:
			Fade.fadeObject.StartFadeOut(
				()=>{
					Application.LoadLevel("PreviewHome");
				}
				);
			// Moving straight to End, which has no case, stops the fade from starting again on the
			// next frame.
			proc = eProc.End;
			break;
		case eProc.News:
			break;
		}
	}

	void OnFinishedFirstConfirm(){
		SingletonMonoBehaviour<StatusMgr>.Instance.isConfirmedAgreement = true;
		// The confirmation flag is set before saving, so the save includes it.
		SaveMgr.Save(false);
		proc = eProc.FirstConfirm02;
	}

	public void DebugFullOpen(){
	}
}
