/*
 * Lists replayable events or tutorials as buttons and plays the chosen one. Initialize collects
 * the finished flags from TutorialMgr for the mode and clones one of two prefab buttons per flag
 * down a column. Flags and buttons are kept in matching order, so a button's index picks its flag.
 * Story clicks open an EventWindow with a girl sprite and hide the page; when the event ends, the
 * page is restored, the background reset and input unlocked after a fade. Tutorial clicks open a
 * tutorial popup.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ストーリービュー
/// </summary>
public class OtherStoryView : MonoBehaviour
{
	public enum eMode
	{
		Story,
		Tutorial,
	}

	/// <summary>
	/// モード
	/// </summary>
	eMode		mode;

	/// <summary>
	/// メインビュー
	/// </summary>
	[SerializeField]
	OtherMainView	mainView;
	
	[SerializeField]
	UIPanel			uiPanel;
	
	/// <summary>
	/// タイトルスプライト
	/// </summary>
	[SerializeField]
	UISprite		sprTitle;
	
	/// <summary>
	/// スクロールバー
	/// </summary>
	[SerializeField]
	UIScrollBar		scrollBar;

	[SerializeField]
	UIButton		prefabButtonStory;
	
	[SerializeField]
	UIButton		prefabButtonTutorial;
	
	readonly float	BUTTON_OFST_Y	= -100.0f;
	
	readonly string[]	storyButtonName	=
		new string[]{
			"Button05_OP",
			"Button05_SSCos01",
			"Button05_SSCos02",
			"Button05_SSCos03",
			"Button05_SSCos04",
			"Button05_SSCos05",
			"Button05_SSCos06",
			"Button05_SSCos07",
			"Button05_ED",
		};
	
	
	
	/// <summary>
	/// ボタンリスト
	/// </summary>
	List<UIButton>		buttons;

	/// <summary>
	/// トバリストリスト
	/// </summary>
	List<TutorialMgr.eFlags>		tutorialFlags;

	/// <summary>
	/// 現在のボタンid
	/// </summary>
	int					currentButtonIdx;

	/// <summary>
	/// イベントの際非表示にするオブジェクト
	/// </summary>
	[SerializeField]
	List<GameObject>	hideObjects;
	
	[SerializeField]
	GameObject			girlSpriteParent;
	GirlSprite			girlSprite;

	bool		isInitialized;
	
	public void Initialize( eMode _mode )
	{
		// A mode switch destroys the cloned buttons and forces a rebuild. Calling again with the
		// same mode keeps the existing list as built.
		if( isInitialized && mode != _mode )
		{
			if( buttons != null ) {
				for( int i = 0; i < buttons.Count; i++ ) {
					Destroy( buttons[i].gameObject );
				}
			}
			
			buttons.Clear();
			
			isInitialized = false;
		}

		// 入るたびに終了したイベントを確認する
		if (!isInitialized) {
			
			mode	= _mode;
			
			sprTitle.spriteName = ( mode == eMode.Story ) ? "MenuHead_Text06" : "MenuHead_Text07";
			sprTitle.MakePixelPerfect();
			
			buttons			= new List<UIButton>();
			tutorialFlags	= new List<TutorialMgr.eFlags>();
			
			if( mode == eMode.Story )
			{
				// OP・ED・各おしゃれ服だけ
				for(int i = 0, length = 9; i < length; i++ ) {
					TutorialMgr.eFlags flag = (TutorialMgr.eFlags)( (int)TutorialMgr.eFlags.EventTop + i );
					if( SingletonMonoBehaviour<TutorialMgr>.Instance.IsFinished( flag ) ) {
						tutorialFlags.Add( flag );
					}
				}
			}
			else
			{
				// Ten consecutive flags from TutorialTop. Only finished ones are listed.
				for(int i = 0, length = 10; i < length; i++ ) {
					TutorialMgr.eFlags flag = (TutorialMgr.eFlags)( (int)TutorialMgr.eFlags.TutorialTop + i );
					if( SingletonMonoBehaviour<TutorialMgr>.Instance.IsFinished( flag ) ) {
						tutorialFlags.Add( flag );
					}
				}
			}

			// 配置する
			UIButton uiButtonPrefab = ( mode == eMode.Story ) ? prefabButtonStory : prefabButtonTutorial;
			// The prefab is activated before cloning, and both prefabs are hidden again after the
			// loop so only the clones remain visible.
			uiButtonPrefab.gameObject.SetActive( true );
			
			for(int i = 0; i < tutorialFlags.Count; i++ )
			{
				TutorialMgr.eFlags flag = tutorialFlags[ i ];
				if( SingletonMonoBehaviour<TutorialMgr>.Instance.IsFinished( flag ) )
				{
					GameObject go = NGUITools.AddChild( uiButtonPrefab.transform.parent.gameObject, uiButtonPrefab.gameObject );
					UIButton uiButton = go.GetComponent<UIButton>();
					// Each clone sits BUTTON_OFST_Y below the previous one. With the prefab at y =
					// 0, the third button (i = 2) lands at -200.
					uiButton.transform.localPosition = new Vector3( 0.0f, uiButtonPrefab.transform.localPosition.y + BUTTON_OFST_Y * i, uiButtonPrefab.transform.localPosition.z );

					string spriteName = string.Empty;
					if( mode == eMode.Story )
					{
						spriteName	= storyButtonName[ (int)tutorialFlags[ i ] ];
					}
					else
					{
						// Tutorial sprites are numbered from 1. The flag TutorialTop + 2 gives idx
						// 3 and the name Button06_Tutorial3.
						int idx	= (int)tutorialFlags[ i ] - (int)TutorialMgr.eFlags.TutorialTop + 1;
						spriteName = "Button06_Tutorial" + idx;
					}

					// The base name gets _Off for the normal sprite and _On for the pressed
					// sprite.
					uiButton.normalSprite	= spriteName + "_Off";
					uiButton.pressedSprite	= spriteName + "_On";
					
					buttons.Add( uiButton );
					
					go.SetActive( true );
					
					uiButton.isEnabled = true;
					uiButton.SetState( UIButtonColor.State.Normal, true );
				}
			}
			prefabButtonStory.gameObject.SetActive( false );
			prefabButtonTutorial.gameObject.SetActive( false );

			isInitialized = true;
			
			// Zero scrolls the freshly built list back to its start.
			scrollBar.value		= 0.0f;
		}
	}
	
	/// <summary>
	/// ボタンクリック
	/// </summary>
	public void OnClickButton()
	{
		// The clicked button is found through the UIPlayAnimation that raised the event. Matching
		// it against the list gives its index into tutorialFlags.
		UIButton uiButton = UIPlayAnimation.current.GetComponent<UIButton>();

		for(int i = 0; i < buttons.Count; i++ ){
			if( uiButton == buttons[i] ) {
				currentButtonIdx	= i;
				break;
			}
		}

		TutorialMgr.eFlags flag = tutorialFlags[ currentButtonIdx ];

		if( mode == eMode.Story )
		{
			EventWindow eventWindow	= null;

			// トバリ
			switch( flag ) {
			// The prologue stops the music and forces the daytime background. OnFinishedFadeIn
			// restarts the BGM if nothing is playing.
			case TutorialMgr.eFlags.HomePrologue:
				// 朝にさせる
				SingletonMonoBehaviour<BgmPlayer>.Instance.Stop();
				SingletonMonoBehaviour<MenuBGObj>.Instance.SetBG( MenuBGObj.eTimeZone.Daytime );
				
				eventWindow = EventWindow.Instantiate( EventWindow.ePlayScene.Other, null );
				InitializeEventGirl( eventWindow, 0, 1 );
				
				eventWindow.InitializeHomePrologue();
				break;
				
			case TutorialMgr.eFlags.Ending:
					eventWindow = EventWindow.Instantiate( EventWindow.ePlayScene.Other, null );
					InitializeEventGirl( eventWindow, 0, 2 );
					
					eventWindow.InitializeHomeEnding();
				break;
				
			default:
				eventWindow = EventWindow.Instantiate( EventWindow.ePlayScene.Other, null );
				// For costume events the flag's integer value is passed as the costume ID, with
				// option 0.
				InitializeEventGirl( eventWindow, (int)flag, 0 );
				
				eventWindow.InitializeCostume( flag );
				break;
			}
		}
		else
		{
			PopupWindow popup = PopupWindow.Instantiate( PopupWindow.eType.Tutorial, uiPanel );
			popup.InitializeTutorial( flag );
		}
	}
	
	/// <summary>
	/// イベント用少女初期化
	/// </summary>
	/// <param name="eventWindow">Event window.</param>
	/// <param name="costumeId">Costume identifier.</param>
	/// <param name="optionId">Option identifier.</param>
	void InitializeEventGirl( EventWindow eventWindow, int costumeId, int optionId )
	{
		// Every story event shares this setup: the end callback, hiding the page objects, and
		// replacing any earlier girl sprite.
		eventWindow.onFinishedEvent = OnFinishedEvent;
		
		foreach( GameObject go in hideObjects ){
			go.SetActive( false );
		}
		
		//既に作られていたら消しておく
		if( girlSprite ){
			Destroy( girlSprite.gameObject );
			girlSprite = null;
		}
		
		girlSprite = GirlSprite.Instantiate( costumeId, girlSpriteParent, optionId );
	}
	
	/// <summary>
	/// イベント終了時
	/// </summary>
	void OnFinishedEvent( GirlSprite girlSprite )
	{
		// Keeps the sprite handed back by the event so the next InitializeEventGirl can destroy
		// it.
		this.girlSprite	= girlSprite;
			
		// Input stays disabled through the fade until OnFinishedFadeIn turns it back on.
		SingletonMonoBehaviour<InputMgr>.Instance.SetEnable(false);
		
		girlSprite.gameObject.SetActive( false );
		
		foreach (GameObject go in hideObjects ){
			go.SetActive( true );
		}

		// Replaces the daytime background forced for the prologue with the one for the current
		// time.
		SingletonMonoBehaviour<MenuBGObj>.Instance.SetBGByTime();

		Fade.fadeObject.StartFadeIn( OnFinishedFadeIn );	
	}
	
	/// <summary>
	/// フェードイン終了時
	/// </summary>
	void OnFinishedFadeIn()
	{
		SingletonMonoBehaviour<InputMgr>.Instance.SetEnable( true );

		if( !SingletonMonoBehaviour<BgmPlayer>.Instance.audio.isPlaying )
		{
			SingletonMonoBehaviour<BgmPlayer>.Instance.Play();
		}
	}
	
	/// <summary>
	/// 戻るボタンクリック時
	/// </summary>
	public void OnClickBackButton()
	{
		gameObject.SetActive( false );
		mainView.gameObject.SetActive( true );
	}
}
