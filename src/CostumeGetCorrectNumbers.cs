/*
 * Builds a row of heart sprites, one per CostumeMgr.correctNumMax, by cloning a template with
 * fixed x spacing and then hiding the template. It lights as many hearts as the active costume's
 * holeNum. Initialize runs once, from Start or from the first UpdateDisp call.
 */
using UnityEngine;

public class CostumeGetCorrectNumbers : MonoBehaviour
{
	[SerializeField]
	GameObject	prefabHeart;
	UISprite[] sprHearts;

	bool isInitialized;

	readonly float HEART_OFST_X = 50f;

	public int numMax = 1;

	// Use this for initialization
	void Start ()
	{
		if(!isInitialized){
			Initialize();
		}
	}

	public void Initialize(){
		numMax = SingletonMonoBehaviour<CostumeMgr>.Instance.correctNumMax;

		sprHearts = new UISprite[numMax];

		for(int i  = 0;i < numMax;i++){
			GameObject go = NGUITools.AddChild(gameObject, prefabHeart);
			go.SetActive(true);
			sprHearts[i] = go.GetComponent<UISprite>();
			Vector3 ofst = prefabHeart.transform.localPosition;
			// Each copy is offset from the template's position, so the third heart (i = 2) sits
			// 100 units to the right.
			ofst.x += HEART_OFST_X * i;
			go.transform.localPosition = ofst;
		}
		prefabHeart.SetActive(false);
		isInitialized = true;
		UpdateDisp();
	}
	public void UpdateDisp(){
		UpdateDisp(SingletonMonoBehaviour<CostumeMgr>.Instance.costumeDatas[SingletonMonoBehaviour<CostumeMgr>.Instance.costumeIdAct].holeNum);
	}
	public void UpdateDisp(int num){
		if(!isInitialized){
			Initialize();
		}
		for(int i = 0;i <sprHearts.Length;i++){
			if(i < num){
				// Only a heart that switches from the unlit sprite to the lit one plays its
				// animation, so hearts that are already lit don't replay it.
				if(sprHearts[i].spriteName == "Icon_Weakpoint2"){
					sprHearts[i].spriteName = "Icon_Weakpoint";
					sprHearts[i].animation.Play();
				}
			}else{
				sprHearts[i].spriteName = "Icon_Weakpoint2";
			}
		}
	}
}
