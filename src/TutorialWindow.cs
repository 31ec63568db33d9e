/*
 * Shows a paged tutorial popup for one tutorial flag. Initialize picks that flag's page sprite
 * names, loads them from Resources, and sets the arrow buttons, the close button and the
 * page-number sprites. The left and right handlers step through the loaded pages. For a tutorial
 * not yet finished, the close handler grants any reward, marks the flag and saves before closing
 * the PopupWindow. Initialize must run before any button is used, because spriteResources is only
 * filled there.
 */
using UnityEngine;

[RequireComponent (typeof(PopupWindow))]
public class TutorialWindow : MonoBehaviour {

	[SerializeField] UI2DSprite uiSprite;
	[SerializeField] UIButton buttonClose;
	[SerializeField] UIButton buttonLeft;
	[SerializeField] UIButton buttonRight;
	[SerializeField] UISprite sprPageNumNow;
	[SerializeField] UISprite sprPageNumMax;
	[SerializeField] GameObject goPageObjRoot;

	private Sprite[] spriteResources;
	[SerializeField] PopupWindow popupWindow;
    private TutorialMgr.eFlags tutorialId;
	
	private int pageNumMax = 1;
	private int pageNumNow = 0;
	
	public void Initialize(TutorialMgr.eFlags flag)
	{
		tutorialId = flag;
		Debug.Log ("TutorialMgr.Initialize " + flag);
	
		// Rows follow the tutorial flags starting at TutorialTop, so row 0 is HomeFirst and row 9
		// is CostumeAfterEnding. Each string is the Resources path of one page.
		string[][] arrSpriteResource = new string[][]{
			new string[]{"Tutorial1-1", "Tutorial1-2", "Tutorial1-3"},                                        	 		// チュートリアル１
			new string[]{"Tutorial2-1", "Tutorial2-2"},                                                 			// チュートリアル２
			new string[]{"Tutorial3-1", "Tutorial3-2"},	                                        					// チュートリアル３
			new string[]{"Tutorial4-1"},                        											     	// チュートリアル４
			new string[]{"Tutorial5-1", "Tutorial5-2", "Tutorial5-3", "Tutorial5-4"}, 				    			// チュートリアル５
			new string[]{"Tutorial6-1", "Tutorial6-2"},   	    											// チュートリアル６
			new string[]{"Tutorial7-1"} ,                                                                       			// チュートリアル７
			new string[]{"Tutorial8-1", "Tutorial8-2"},                                                         	// チュートリアル８
			new string[]{"Tutorial9-1"},                                                                         // チュートリアル９
			new string[]{"Tutorial10-1"}                                                                         // チュートリアル１０
		};

        // For example, HomeLuck (16) minus HomeFirst (9) selects row 7, which has two pages. The
        // flag must lie between TutorialTop and TutorialBottom.
        int chapterNo = (int)flag - (int)TutorialMgr.eFlags.TutorialTop;

		pageNumNow = 0;
        pageNumMax = arrSpriteResource[chapterNo].Length;//チュートリアルの枚数

		if(pageNumMax > 0)
		{
			spriteResources = new Sprite[pageNumMax];
			for(int i=0; i<pageNumMax; i++)
			{
				spriteResources[i] = Resources.Load<Sprite>(arrSpriteResource[chapterNo][i]);
			}

			uiSprite.sprite2D = spriteResources[pageNumNow];
		}

		// With two or more pages the view opens on the first page, so only the right arrow starts
		// enabled.
		if(pageNumMax >= 2)
		{
			buttonLeft.isEnabled = false;
			buttonRight.isEnabled = true;

			buttonLeft.SetState(UIButtonColor.State.Disabled, true);
			buttonRight.SetState(UIButtonColor.State.Normal, true);

			// 未完了のチュートリアルの場合はバツで閉じられない
            if( !SingletonMonoBehaviour<TutorialMgr>.Instance.IsFinished(flag) ) {
				buttonClose.isEnabled = false;
				buttonClose.SetState(UIButtonColor.State.Disabled, true);
			}
		}
		else
		{
			// A single-page tutorial hides the paging controls and can always be closed.
			goPageObjRoot.SetActive(false);

			buttonClose.isEnabled = true;
			buttonClose.SetState(UIButtonColor.State.Normal, true);
		}

		// Page numbers are shown 1-based, so index 0 displays as 1.
		SetNumber(sprPageNumNow, pageNumNow + 1);
		SetNumber(sprPageNumMax, pageNumMax);
	}

	public void OnClickButtonLeft()
	{
		pageNumNow--;

		// Clamps at the first page. The right arrow is re-enabled because stepping back always
		// leaves a later page.
		if(pageNumNow <= 0)
		{
			pageNumNow = 0;
			buttonLeft.isEnabled = false;
		}
		buttonRight.isEnabled = true;

		uiSprite.sprite2D = spriteResources[pageNumNow];

		SetNumber(sprPageNumNow, pageNumNow + 1);
	}

	public void OnClickButtonRight()
	{
		pageNumNow++;

		// For example, with 3 pages, pressing right from index 1 reaches index 2, which equals
		// pageNumMax - 1, so the right arrow is disabled there.
		if(pageNumNow >= (pageNumMax - 1))
		{
			pageNumNow = pageNumMax - 1;
			buttonRight.isEnabled = false;
			// 最後のページでは閉じるボタンを有効に
			buttonClose.isEnabled = true;
		}
		buttonLeft.isEnabled = true;

		uiSprite.sprite2D = spriteResources[pageNumNow];

		this.SetNumber(sprPageNumNow, pageNumNow + 1);
	}

	public void OnClickButtonClose()
	{
        // An already finished tutorial skips straight to closing, so the reward and the flag are
        // applied only once.
        if( !SingletonMonoBehaviour<TutorialMgr>.Instance.IsFinished(tutorialId) ) {

			// 未完了のチュートリアルの時は終了処理
            switch ( tutorialId ) {
                case TutorialMgr.eFlags.HomeLuck://最後のチュートリアルを閉じるタイミングで報酬を与える
                {
                    // * ガチャ運追加報酬ポップアップ
                    PopupWindow popupWnd = PopupWindow.Instantiate( PopupWindow.eType.GotLuck );
                    // The luck reward is added before the popup shows its amount, and the home
                    // status display is refreshed afterwards.
                    SingletonMonoBehaviour<StatusMgr>.Instance.AddLuck( 0, TutorialMgr.TUTORIAL_CLEAR_REWARD_LUCK );
                    popupWnd.InitializeGotLuck( TutorialMgr.TUTORIAL_CLEAR_REWARD_LUCK );
                    // Hands this window's close callback to the reward popup and clears it here.
                    // Whatever follows closing then runs after the reward popup closes.
                    popupWnd.onFinishedClose = popupWindow.onFinishedClose;
                    popupWindow.onFinishedClose = null;
                    HomeStatusDisp.instance.ManualUpdate();
                } break;
            }//switch( tutorialId )

            SingletonMonoBehaviour<TutorialMgr>.Instance.SetFlag(tutorialId);

            // セーブ
            SaveMgr.Save();
		}
		
		// 共通でウィンドウを閉じる
		popupWindow.Close();
	}
    
	private void SetNumber( UISprite spr, int num )
    {
		// Formats num as at least two digits, so 5 becomes "Num00_05".
		spr.spriteName = "Num00_" + num.ToString ("D2");
    }
};
