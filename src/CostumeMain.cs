/*
 * On scene start, loads the menu sound clips, plays the standby BGM, then shows at most one
 * tutorial popup.
 */
using UnityEngine;

public class CostumeMain : MonoBehaviour
{
	[SerializeField]
	UIButton buttonChallenge;

	void Start()
	{
		Initialize();

		TutorialCheck ();
	}

	void Initialize()
	{
		SoundDriver.LoadAudioClip("IdxRes_SoundMenu");

		// スタンバイBGMを再生
		BgmPlayer.Instance.Play("bgm_00");
	}

	void TutorialCheck ()
	{
		// コスチューム取得を促す、差分データ発生を警告するメッセージ
		if (!TutorialMgr.Instance.IsFinished (TutorialMgr.eFlags.CostumeFirst)) {
			PopupWindow popup = PopupWindow.Instantiate(PopupWindow.eType.Tutorial);
			popup.InitializeTutorial (TutorialMgr.eFlags.CostumeFirst);
			popup.onFinishedClose = OnFinishedTutorial;
		}
		else if(!TutorialMgr.Instance.IsFinished (TutorialMgr.eFlags.CostumeAfterEnding) && TutorialMgr.Instance.IsFinished (TutorialMgr.eFlags.Ending)){
			PopupWindow popup = PopupWindow.Instantiate(PopupWindow.eType.Tutorial);
			popup.InitializeTutorial (TutorialMgr.eFlags.CostumeAfterEnding);
		}
	}

	void OnFinishedTutorial ()
	{
		// Points the tutorial arrow at the challenge button.
		TutorialArrowObj.Instantiate(buttonChallenge.gameObject, ofst:0, isFlip:false);
	}
}
