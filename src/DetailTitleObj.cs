/*
 * Shows the previewed costume's name sprite. After MakePixelPerfect the original height is
 * restored, and the width follows the aspect ratio.
 */
using UnityEngine;

public class DetailTitleObj : MonoBehaviour
{
	void Start()
	{
		int costumeId = CostumeMgr.Instance.costumeIdAct;
		gameObject.SetActive(true);
		UISprite sprite = transform.GetChild(0).GetComponent<UISprite>();
		int height = sprite.height;
		sprite.spriteName = "CosName_Text" + costumeId.ToString("D2");
		sprite.MakePixelPerfect();
		sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
		sprite.height = height;
	}
}
