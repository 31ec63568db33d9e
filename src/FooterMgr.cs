/*
 * Runs the four-tab footer. It marks the tab for the current screen as selected and keeps tabs
 * locked until the matching tutorial step is finished. On a tab click it blocks further UI input,
 * fades out and then loads that tab's scene. Selection and locking both rely on the button's
 * disabled state, so a selected or locked tab ignores taps until SetActive restores it. The static
 * instance gives other code access to the footer while it exists.
 */
using UnityEngine;

public class FooterMgr : MonoBehaviour
{
    /// <summary>
    /// Indexed by casting eButtonId to int, so the array order must match the enum: Home, Costume,
    /// Shop, Other.
    /// </summary>
    public UIButton[] uiButtons;
    public TweenPosition uiTween;
    public enum eButtonId {
        Home = 0,
        Costume,
		Shop,
		Other,
    }
    
    /// <summary>
    /// Holds the highlighted tab; SetSelected reads the old value to reset that button's colours
    /// before overwriting it.
    /// </summary>
    public eButtonId selectedId;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no footer is alive.
    /// </summary>
    public static FooterMgr instance;
    public static readonly float FADE_SECONDS = 0.1f; 
    
    void Awake () {
        instance = this;

        if (uiButtons != null) SetSelected(selectedId);

        // Each lock block puts the button into the disabled state at once, turns off isEnabled and
        // tints every UISprite under the button's first child with its disabledColor; the button
        // must therefore have at least one child.
        if (!SingletonMonoBehaviour<TutorialMgr>.Instance.IsFinished(TutorialMgr.eFlags.HomeToCostume)) {
            // まだプロローグ未終了なので、コスチューム画面に遷移させない
            uiButtons[(int)eButtonId.Costume].SetState(UIButtonColor.State.Disabled, true);
            uiButtons[(int)eButtonId.Costume].isEnabled = false;
            var disabledColor = uiButtons[(int)eButtonId.Costume].disabledColor;
            foreach (var spr in uiButtons[(int)eButtonId.Costume].transform.GetChild(0).GetComponentsInChildren<UISprite>()) {
                spr.color = disabledColor;
            }
        }
        if (!SingletonMonoBehaviour<TutorialMgr>.Instance.IsFinished(TutorialMgr.eFlags.HomeLuck)) {
            uiButtons[(int)eButtonId.Shop].SetState(UIButtonColor.State.Disabled, true);
            uiButtons[(int)eButtonId.Shop].isEnabled = false;
            var disabledColor = uiButtons[(int)eButtonId.Shop].disabledColor;
            foreach (var spr in uiButtons[(int)eButtonId.Shop].transform.GetChild(0).GetComponentsInChildren<UISprite>()) {
                spr.color = disabledColor;
            }
        }
    }
    void OnDestroy() {
        instance = null;
    }
    /// <summary>
    /// Every tab handler follows the same order: highlight the tab, narrow UI input to layer 0 so
    /// taps during the transition are dropped, shorten the fade to FADE_SECONDS, and load the scene
    /// only in the fade-out callback.
    /// </summary>
    public void OnClickHomeButton() {
        Debug.Log("ホームボタンPush");
        SetSelected(eButtonId.Home);
        SingletonMonoBehaviour<InputMgr>.Instance.SetForMyself(0);
        Fade.fadeObject.fadeSeconds = FADE_SECONDS;
        Fade.fadeObject.StartFadeOut(() => {
            Application.LoadLevel("PreviewHome");
        });
    }
    public void OnClickCostumeButton() {
        Debug.Log("コスチュームボタンPush");
        SetSelected(eButtonId.Costume);
        SingletonMonoBehaviour<InputMgr>.Instance.SetForMyself(0);
        Fade.fadeObject.fadeSeconds = FADE_SECONDS;
        Fade.fadeObject.StartFadeOut(() => {
            Application.LoadLevel("PreviewCostume");
        });
    }
    public void OnClickShopButton() {
        Debug.Log("ショップボタンPush");
        SetSelected(eButtonId.Shop);
        SingletonMonoBehaviour<InputMgr>.Instance.SetForMyself(0);
        Fade.fadeObject.fadeSeconds = FADE_SECONDS;
        Fade.fadeObject.StartFadeOut(() => {
            Application.LoadLevel("PreviewShop");
        });
    }
	public void OnClickOtherButton() {
		Debug.Log("その他ボタンPush");
		SetSelected(eButtonId.Other);
        SingletonMonoBehaviour<InputMgr>.Instance.SetForMyself(0);
		Fade.fadeObject.fadeSeconds = FADE_SECONDS;
		Fade.fadeObject.StartFadeOut(() => {
			Application.LoadLevel("PreviewOther");
		});
	}
    /// <summary>
    /// Plays the button sound effect and also narrows UI input to layer 0.
    /// </summary>
    public void OnClickButton() {
        SingletonMonoBehaviour<InputMgr>.Instance.SetForMyself(0);
        SoundDriver.PlaySe(SoundMgr.eSE.Button);
    }

    /// <summary>
    /// The highlight reuses the disabled state. The pressed colour is copied into both default and
    /// disabled colours, so the disabled button shows the pressed look and cannot be tapped again.
    /// The previously selected button only gets white colours back and is not re-enabled here.
    /// </summary>
    public void SetSelected(eButtonId id) {
        uiButtons[(int)selectedId].defaultColor = Color.white;
        uiButtons[(int)selectedId].disabledColor = Color.white; // ボタンはdisabledで色を拾っているので
        selectedId = id;
        int i = (int)selectedId;
        uiButtons[i].defaultColor = uiButtons[i].pressed;
        uiButtons[i].disabledColor = uiButtons[i].pressed; // ボタンはdisabledで色を拾っているので
        uiButtons[i].SetState(UIButtonColor.State.Disabled, true);
        uiButtons[i].isEnabled = false;
    }

    /// <summary>
    /// Shows or hides the footer by toggling its GameObject; the returned tweener is null.
    /// </summary>
    public UITweener SetVisible(bool isVisible) {
        UITweener tweener = null;

        gameObject.SetActive(isVisible);

        return tweener;
    }

    /// <summary>
    /// Reverses the disabled look: the Normal state is applied immediately, input is re-enabled and
    /// the child sprites are set back to white.
    /// </summary>
    internal void SetActive(eButtonId id) {
        var btn = uiButtons[(int)id];
        btn.SetState(UIButtonColor.State.Normal, true);
        btn.isEnabled = true;
        // ボタンはdisabledで色を拾っているので
        foreach (var spr in uiButtons[(int)id].transform.GetChild(0).GetComponentsInChildren<UISprite>()) {
            spr.color = Color.white;
        }
    }
}
