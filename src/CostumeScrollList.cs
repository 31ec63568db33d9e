/*
 * Drives the costume selection list. It builds one button per costume, tracks the selected costume
 * and option in shared fields, previews them on the character, and sets the main button up as
 * either open or repurchase. Select is the hub, and tapping a list item calls it.
 * ChangeCostumeCommon previews the choice and, for acquired costumes, also wears it. The challenge
 * and reset popups spend currency and save. Then they either load the challenge scene or refresh
 * the button.
 */
using UnityEngine;
using System;

public class CostumeScrollList : MonoBehaviour
{
	[SerializeField]
	GameObject prefabItem;

	/// <summary>
	/// Items stack downward 130 units apart, e.g. item 2 sits at y = -260.
	/// </summary>
	readonly Vector3 DEFAULT_POS = new Vector3(0, 0);
	readonly float OFSET_Y = -130;

	[SerializeField]
	UIButton uiButtonChangeCos;

	[SerializeField]
	UIButton uiButtonChangeOpt;

	[SerializeField]
	UIButton uiButtonDetail;

	[SerializeField]
	ValkyrieObj valkyrieObj;

	CostumeScrollObj[] scrollObjs;
	
	int costumeId;
	int optionId;
	
	void Start()
	{
		Initialize();
	}
	
	void Initialize()
	{
		// 衣装ボタンを作成
		scrollObjs = new CostumeScrollObj[CostumeMgr.Instance.costumeDatas.Length];
		for(int i=0; i<scrollObjs.Length; i++){
			GameObject go = NGUITools.AddChild(gameObject, prefabItem);
			go.name = "CosButton" + i.ToString("D2");
			go.transform.localPosition = new Vector3(DEFAULT_POS.x, DEFAULT_POS.y + OFSET_Y * i, DEFAULT_POS.z);
			go.SetActive(true);
			scrollObjs[i] = go.GetComponent<CostumeScrollObj>();
			Debug.Log("scrollObjs Initialize" + i + "/" + CostumeMgr.Instance.costumeDatas.Length);
			scrollObjs[i].Initialize(i);
		}
		//デフォルトオブジェクトを非アクティブ化
		prefabItem.gameObject.SetActive(false);
		
		//保存されているコスチュームIDを取得
		costumeId = ValkyrieObj.isOverrideCostumeIdAct ?
			CostumeMgr.Instance.costumeIdAct :
			CostumeMgr.Instance.costumeId;
		optionId = ValkyrieObj.isOverrideCostumeIdAct ?
			CostumeMgr.Instance.optionIdAct :
			CostumeMgr.Instance.optionId;
		// The override flag is consumed once. OnClickDetailButton sets it before leaving, so
		// returning restores the previewed costume instead of the worn one.
		ValkyrieObj.isOverrideCostumeIdAct = false;
		// Until the post-get tutorial is done, costume 1 is forced; the list items also disable
		// every other costume then.
		if(!TutorialMgr.Instance.IsFinished(TutorialMgr.eFlags.CostumeAfterGet)){
			costumeId = 1;
			optionId = 0;
		}
		
		Select(costumeId, optionId);

		var scrollView = GetComponent<UIScrollView>();
		scrollView.ResetPosition();
	}
	
	internal void Select(int cosId, int optId)
	{
		// Options exist only for costume 0 after the ending. Otherwise the option is forced to 0
		// and the option button is hidden.
		if(cosId != 0 || TutorialMgr.Instance.IsFinished(TutorialMgr.eFlags.Ending) == false){
			optId = 0;
			uiButtonChangeOpt.gameObject.SetActive(false);
		}
		
		// The previous item is deselected through the old field value before it is overwritten.
		scrollObjs[costumeId].isSelected = false;
		costumeId = cosId;
		optionId = optId;
		scrollObjs[cosId].isSelected = true;

		if(costumeId == 0 && TutorialMgr.Instance.IsFinished(TutorialMgr.eFlags.Ending)){
			uiButtonChangeOpt.gameObject.SetActive(true);
		}

		// ChangeCostumeCommon reads the fields rather than its arguments, so the fields must be
		// assigned before this call.
		ChangeCostumeCommon(cosId, optId);
		
		uiButtonChangeCos.gameObject.SetActive(true);
		// An acquired costume gets the repurchase button, enabled when DP covers priceHard.
		// Otherwise the button shows Open, enabled when a challenge is playable.
		if(CostumeMgr.Instance.costumeDatas[costumeId].isAcquired){

			// Sprite set 0 shows when the last success was before today; a success today shows set
			// 1.
			if(CostumeMgr.Instance.costumeDatas[costumeId].lastSuccessDate < System.DateTime.Today){
				uiButtonChangeCos.normalSprite = "Button00_DPGet0_Off";
				uiButtonChangeCos.pressedSprite = "Button00_DPGet0_On";
			}
			else{    
				uiButtonChangeCos.normalSprite = "Button00_DPGet1_Off";
				uiButtonChangeCos.pressedSprite = "Button00_DPGet1_On";
			}
			
			uiButtonChangeCos.isEnabled = StatusMgr.Instance.dpNum >= CostumeMgr.Instance.idxResCostumes[cosId].priceHard;
		}
		else{
			uiButtonChangeCos.normalSprite = "Button00_Open_Off";
			uiButtonChangeCos.pressedSprite = "Button00_Open_On";

			uiButtonChangeCos.isEnabled = CostumeMgr.Instance.IsPlayableChallenge(costumeId);
		}

		// The second argument applies the colour state immediately.
		UIButtonColor.State bState = uiButtonChangeCos.isEnabled ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
		uiButtonChangeCos.SetState(bState, true);

		uiButtonDetail.gameObject.SetActive(CostumeMgr.Instance.costumeDatas[cosId].isAcquired);
	}
	
	
	public void OnClickChangeOption()
	{
		SoundDriver.PlaySe(Se.SE_LINK_OPEN);

		// The option cycles and wraps to 0; e.g. with a maximum of 3, option 2 goes to 0.
		optionId++;
		if(optionId >= CostumeMgr.COSTUME_OPTION_MAX)
		{
			optionId = 0;
		}
		
		ChangeCostumeCommon (costumeId, optionId);
	}

	void ChangeCostumeCommon (int cosId, int optId)
	{
		valkyrieObj.ChangeCostumeFromList (costumeId, optionId);
		CostumeMgr.Instance.SetCostumeIdAct (costumeId, optionId);

		// Acquired costumes are worn as soon as they are selected.
		if (CostumeMgr.Instance.costumeDatas [costumeId].isAcquired) {
			OnClickChangeCostume ();
		}
	}
	
	public void OnClickChangeCostume()
	{
		//既に着ている場合は処理を流さない
		if(CostumeMgr.Instance.costumeId == costumeId && CostumeMgr.Instance.optionId == optionId){
			return;
		}
		
		//選択し、着ていたのコスチュームのボタンを変更
		SoundDriver.PlayVoice(ChVoice.VALKYRIE_WEAR);
		// The old item's equipped marker is cleared before the new one is set.
		scrollObjs[CostumeMgr.Instance.costumeId].Wear(false);
		valkyrieObj.OnClickChangeCostume();
		scrollObjs[costumeId].Wear(true);
		uiButtonChangeCos.isEnabled = true;
	}
	
	public void OnClickOpenCostume()
	{
		// A playable challenge offers the challenge popup; otherwise the popup to reset the
		// challenge time.
		if(CostumeMgr.Instance.IsPlayableChallenge(costumeId)){
			PopupWindow popup = PopupWindow.Instantiate(PopupWindow.eType.GotoCostumeGet);
			popup.InitializeGotoCostumeGet(costumeId, OnClickYesNoToCostumeGet);
		}
		else{
			PopupWindow popup = PopupWindow.Instantiate(PopupWindow.eType.ResetCostumeGet);
			popup.InitializeResetCostumeGet(costumeId, OnClickYesNoResetCostumeGet);
		}
	}

	void OnClickYesNoResetCostumeGet(bool isYes)
	{
		if(isYes){
			int price = CostumeMgr.Instance.idxResCostumes[costumeId].priceResetChallengeTime;

			// Without enough luck, the shop prompt opens only after the current popup has closed.
			if(StatusMgr.Instance.luckNum < price){
				//ショップに飛んでもらう
				PopupWindow.instance.onFinishedClose = ()=>{
					PopupWindow popup2 = PopupWindow.Instantiate(PopupWindow.eType.GotoShop);
					popup2.InitializeGotoShop(
						(bool _isYes)=>{	
							if (_isYes) {
								Debug.Log ("ショップへ");
								GameMgr.appCCloud.Purchase.OpenPurchaseView();
							}
						}
					);	
				};
			}
			else{
				StatusMgr.Instance.luckNum -= price;
				// MinValue is earlier than any day, so Select's date check shows the first
				// repurchase sprite.
				CostumeMgr.Instance.costumeDatas[costumeId].lastSuccessDate = DateTime.MinValue;
				SaveMgr.Save ();

				uiButtonChangeCos.normalSprite = "Button00_DPGet0_Off";
				uiButtonChangeCos.pressedSprite = "Button00_DPGet0_On";
				uiButtonChangeCos.isEnabled = CostumeMgr.Instance.IsPlayableChallenge (costumeId);

				uiButtonChangeCos.SetState (UIButtonColor.State.Normal, false);
			}
		}
	}

	void OnClickYesNoToCostumeGet(bool isYes)
	{
		if(isYes){
			// The challenge price is charged and saved before the scene change.
			StatusMgr.Instance.AddDp(-CostumeMgr.Instance.priceChallenge);
			SaveMgr.Save();
			
			// ロードシーンのビルド番号を渡すのはNGなのでstaticで渡す。
			CostumeMgr.Instance.SetCostumeIdAct (costumeId, 0);
			
			// Input stays off during the fade, and the challenge scene loads only when the
			// fade-out ends.
			InputMgr.Instance.SetEnable(false);
			Fade.fadeObject.StartFadeOut(()=>{
				Application.LoadLevel("PreviewCostumeGet");
			});

			// Disabling the button blocks a second press during the fade.
			uiButtonChangeCos.isEnabled = false;
		}
	}	

	
	public void OnClickDetailButton()
	{
		CostumeMgr.Instance.SetCostumeIdAct (costumeId, optionId);
		// Makes the list restore this costume and option when the detail scene returns to it.
		ValkyrieObj.isOverrideCostumeIdAct = true;
		Application.LoadLevel("PreviewDetail");
	}
}
