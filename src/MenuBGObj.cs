/*
 * Sets up the menu background. It anchors its panel to the parent either fully or with a bottom
 * inset, and stretches the sprite to cover a taller panel. It swaps the background image by the
 * hour of day unless a fixed image was chosen, and shows either the normal or the fever effect
 * object.
 */
using UnityEngine;

public class MenuBGObj : SingletonMonoBehaviour<MenuBGObj>
{
	[SerializeField]
        private UIPanel uiPanel;
	// タイムゾーンインスタンス用変数
	public enum eTimeZone {
		Morning = 0, 
		Daytime, 
		Evening, 
		Night,
	}
	
	eTimeZone timeZone;
	
	// SpriteのBG48を使用して、背景色をファイルの色と変える
	public UI2DSprite sprBG;
	
	[SerializeField]
	bool isFullScreen;
	[SerializeField]
	GameObject goNormalEffect;
	[SerializeField]
	GameObject goLoveEffect;
	
	public bool isChangeByTime = true;
	
	// はい、いいえの選択で背景が変わるのでこちらで制御する
	[SerializeField]
	bool isChangeLoveEffect = true;
	
	void Start() {
		if (!sprBG) sprBG = GetComponent<UI2DSprite>();
		if (!uiPanel) uiPanel = transform.parent.GetComponent<UIPanel>();
		if (isFullScreen) {
			// The arguments are left, bottom, right and top offsets; the non-full-screen case
			// leaves 100 units free at the bottom.
			uiPanel.SetAnchor(uiPanel.parent.gameObject, 0, 0, 0, 0);
		} else {
			uiPanel.SetAnchor(uiPanel.parent.gameObject, 0, 100, 0, 0);
		}
		// Enlarges and anchors the sprite only when the panel is taller, so a larger sprite keeps
		// its own size.
		if (uiPanel.height > sprBG.height) {
			sprBG.height = (int)uiPanel.height;
			sprBG.SetAnchor(uiPanel.gameObject, 0, 0, 0, 0);
		}
		
		if (isChangeByTime) {
			SetBGByTime();
		}
		InitializeEffect();
	}
	
	public void SetBG(eTimeZone _timeZone) {
		timeZone = _timeZone;
		if(sprBG) {
			string[] bgs = {
				"BG00_3",
				"BG00_0",
				"BG00_1",
				"BG00_2",
			};
			
			// The array order follows eTimeZone, so each zone's index selects its image.
			sprBG.sprite2D = Resources.Load<Sprite>(bgs[(int)timeZone]);
			// Choosing an image turns off time-based switching, but only when there is a sprite to
			// change.
			isChangeByTime = false;
		}
	}
	
	eTimeZone UpdateTime() {
		int hour = System.DateTime.Now.Hour;
		// Hours 0 to 4 are Night, 5 to 8 Morning, 9 to 15 Daytime, 16 to 18 Evening and 19 to 23
		// Night again.
		if (hour < 5) timeZone = eTimeZone.Night;
		else if(hour < 9) timeZone = eTimeZone.Morning;
		else if(hour < 16) timeZone = eTimeZone.Daytime;
		else if(hour < 19) timeZone = eTimeZone.Evening;
		else timeZone = eTimeZone.Night;
		return timeZone;
	}
	
	public void InitializeEffect() {
		// The love effect is shown only when this object allows it and fever mode is on; in every
		// other case the normal effect is shown.
		if (isChangeLoveEffect && SingletonMonoBehaviour<StaminaMgr>.Instance.isFeverMode) {
			goNormalEffect.SetActive(false);
			goLoveEffect.SetActive(true);
		}
		else {
			goLoveEffect.SetActive(false);
			goNormalEffect.SetActive(true);
		}
	}

    internal void SetBGByTime() {
        UpdateTime();
        SetBG(timeZone);            
    }
}
