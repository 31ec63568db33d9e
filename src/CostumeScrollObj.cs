/*
 * One entry in the costume list, showing name, icon, price and an equipped mark, and sliding when
 * selected. CostumeScrollList calls Initialize with the entry's index, then sets isSelected and
 * calls Wear. A tap calls the list's Select with option 0.
 */
using UnityEngine;

public class CostumeScrollObj : MonoBehaviour
{
	public int costumeId;
	
	[SerializeField]
	GameObject goEquipped;
	
	[SerializeField]
	UISprite sprName;
	[SerializeField]
	UISprite sprIcon;
	[SerializeField]
	NumberSprites dpNumber;
	
	bool m_isSelected;
	
	TweenPosition tweenPos;

	[SerializeField]
	Color colorNormal = new Color(254/256.0f, 190/256.0f, 205/256.0f);

	[SerializeField]
	Color colorActive = new Color(254/256.0f, 110/256.0f, 135/256.0f);

	[SerializeField]
	Color colorDpNotEnough = new Color(254/256.0f, 50/256.0f, 50/256.0f);

	[SerializeField]
	Color colorNameDisable = new Color(140/256.0f,140/256.0f, 140/256.0f);
	
	/// <summary>
	/// Acts only on a change of value. Selecting plays the child tween forward and sets the active
	/// colour; deselecting reverses the tween and restores the normal colour. The tween is looked
	/// up lazily on first use.
	/// </summary>
	public bool isSelected
	{
		get{
			return m_isSelected;
		}
		set{
			if(value == true){
				if(m_isSelected == false){
					m_isSelected = true;
					if(!tweenPos){
						tweenPos = GetComponentInChildren<TweenPosition>();
					}
					tweenPos.PlayForward();

					UIButton button = GetComponent<UIButton>();

					UIButtonColor btnColor = GetComponent<UIButtonColor>();
					btnColor.defaultColor = colorActive;
				}
			}
			else{
				if(m_isSelected == true){
					m_isSelected = false;
					if(!tweenPos){
						tweenPos = GetComponentInChildren<TweenPosition>();
					}
					tweenPos.PlayReverse();

					UIButtonColor btnColor = GetComponent<UIButtonColor>();
					btnColor.defaultColor = colorNormal;
				}
			}
			
		}
	}
	
	internal void Initialize(int idx)
	{
		costumeId = idx;
		CostumeMgr.CostumeData costumeData = CostumeMgr.Instance.costumeDatas[idx];
		IdxResCS.IdxRes_Costume idxResCostume = CostumeMgr.Instance.idxResCostumes[idx];
		
		if(goEquipped){
			goEquipped.SetActive(CostumeMgr.Instance.costumeId == idx);
		}
		
		if(sprName){
			
			// MakePixelPerfect resizes to native size. The saved height is then restored, and the
			// width follows through the height-based aspect ratio.
			if(costumeData.isAcquired){
				int height = sprName.height;
				sprName.spriteName = "CosName_Text" + idx.ToString("D2");
				sprName.MakePixelPerfect();
				sprName.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
				sprName.height = height;
				sprName.color = Color.white;
			}
			else{
				// An unacquired costume shows a question-mark sprite, cloned once per extra
				// character of its name. For example, a 3-character name adds clones at x+w and
				// x+2w.
				sprName.spriteName = "CosName_TextQue";
				string costumeName = CostumeMgr.Instance.idxResCostumes[costumeId].costumeName;
				sprName.gameObject.SetActive(true);
				for(int i = 1; i < costumeName.Length; i++){
					Transform trans = sprName.transform;
					GameObject clone = NGUITools.AddChild(trans.parent.gameObject, sprName.gameObject);
					clone.transform.localPosition = new Vector3(trans.localPosition.x + i * clone.GetComponent<UISprite>().width, trans.localPosition.y, trans.localPosition.z);
				}
			}
		}
		
		if(sprIcon){
			sprIcon.spriteName = "CosListPanel_Gra" + idx.ToString("D2");
		}
		
		if(dpNumber){
			dpNumber.gameObject.SetActive(true);
			// Acquired costumes show the repurchase price, others the opening price. The price is
			// coloured when it exceeds the player's DP.
			int price = costumeData.isAcquired ? idxResCostume.priceHard : idxResCostume.price;
			dpNumber.SetNumber(price);
			if(price > StatusMgr.Instance.dpNum){
				dpNumber.SetColor(colorDpNotEnough);
			}
		}

		UIDragScrollView dragScrollView = GetComponent<UIDragScrollView>();
		// Dragging is forwarded to the parent's scroll view, so each item must be a direct child
		// of the UIScrollView object.
		dragScrollView.scrollView = this.transform.parent.GetComponent<UIScrollView>();

		// During the post-get tutorial, every item except index 1 is disabled and its sprites are
		// greyed to 0.3.
		if(!TutorialMgr.Instance.IsFinished(TutorialMgr.eFlags.CostumeAfterGet) && idx != 1){
			var uiButton = GetComponent<UIButton>();
			uiButton.SetState(UIButtonColor.State.Disabled, true);
			uiButton.isEnabled = false;
			var gray = new Color(0.3f,0.3f, 0.3f);
			UISprite[] sprites = transform.GetChild(0).GetComponentsInChildren<UISprite>();
			foreach(var sprite in sprites){
				sprite.color = gray;
			}
		}
	}


	public void OnClickButton(){
		SoundDriver.PlaySe(Se.SE_LINK_OPEN);

		CostumeScrollList scrollList = this.transform.parent.GetComponent<CostumeScrollList>();
		// Selecting from the list always resets the option to 0.
		scrollList.Select(costumeId, 0);
	}
	
	internal void Wear(bool isEnable)
	{
		goEquipped.SetActive(isEnable);
	}
}
