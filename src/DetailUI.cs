/*
 * Runs the detail preview. It hides the banner ad and dresses the character in the previewed
 * costume. The UI objects hide after noTouchTimeMax seconds without touches and return on touch.
 * Back restores the banner and returns to the costume list.
 */
using UnityEngine;

public class DetailUI : MonoBehaviour
{
	[SerializeField]
	ValkyrieObj valkyrieObj;

	float noTouchTime = 0;
	[SerializeField]
	float noTouchTimeMax = 5;
	[SerializeField]
	GameObject[] noTouchObjs;

	void Start()
	{
		MELTATECUnityPlugins.bannerAD_stop();
		valkyrieObj.ChangeCostume(CostumeMgr.Instance.costumeIdAct);

		noTouchTime = 0;
	}

	void Update()
	{
		UpdateNoTouchObjs();
	}

	public void UpdateNoTouchObjs()
	{
		if(UICamera.touchCount > 0){
			noTouchTime = 0;
			// The first object stands for the whole group, which is always toggled together.
			if(!noTouchObjs[0].activeSelf){
				foreach(GameObject obj in noTouchObjs){
					obj.SetActive(true);
				}
			}
		}
		else{
			noTouchTime += RealTime.deltaTime;
			if(noTouchTime > noTouchTimeMax && noTouchObjs[0].activeSelf){
				foreach(GameObject obj in noTouchObjs){
					obj.SetActive(false);
				}
			}
		}
	}

	public void OnClickBack()
	{
		MELTATECUnityPlugins.bannerAD_start();
		Application.LoadLevel("PreviewCostume");
	}
}
