/*
 * Fits a camera's viewport to a fixed design size (GameWidth x GameHeight, 960x640 unless
 * SetScreenSize changes it) by letterboxing or pillarboxing. Awake runs init once, and Update runs
 * it again whenever Screen.width or Screen.height differs from the size stored by the last init.
 * init saves the camera's starting rect on its first run and restores it on every run, so scaling
 * is applied to the original rect rather than piling up on each resize. Calc gives the fraction of
 * the screen that the design area covers along the axis that gets bars, and the static GetRatio
 * gives the design-to-screen scale.
 */
using UnityEngine;

/*
  カメラ制御クラス
  アタッチしている物体にカメラ制御
 */
public class CameraRatio : MonoBehaviour
{
    /// <summary>
    /// eRect_Width blocks the top/bottom bar branch in init and eRect_Height blocks the left/right
    /// one; with a blocked branch the rect is left as restored.
    /// </summary>
    public enum E_RectType
    {
        eRect_Normal,
        eRect_Width,
        eRect_Height,
    }

    /// <summary>
    /// When above zero this replaces the default orthographic size of GameHeight / 2.
    /// </summary>
    public float heightSize = 0;
    public bool padding;
    private float  preWidth;
    private float  preHeight;
    public  E_RectType    rectType;
    public bool isRectChange = true;
    /// <summary>
    /// When true, init starts from the full-screen rect (0,0,1,1) instead of the saved starting
    /// rect.
    /// </summary>
    public bool CamInitRect = false;
    public bool CamInitReStart = true;
    private bool CamStartRectSave = false;
    /// <summary>
    /// Captured once in init while CamStartRectSave is false; later resizes always scale from this
    /// rect.
    /// </summary>
    private Rect CamStartRect = new Rect();

    /// <summary>
    /// Static, so one design size is shared by every CameraRatio and by GetRatio.
    /// </summary>
    public static float GameWidth  = 960;
    public static float GameHeight = 640;

    void Awake()
    {
        init();
    }

    public void init()
    {
        Camera cameraComponent;
        cameraComponent = (Camera)GetComponent(typeof(Camera));
        float	defaultHeight =  GameHeight;  // ビューポート矩形の高さ(ピクセル)
        float	defaultWidth  = GameWidth;  // ビューポート矩形の幅(ピクセル)
        float	currentHeight = Screen.height;  // 現在のスクリーンの高さ(ピクセル)
        float	currentWidth  = Screen.width;  // 現在のスクリーンの幅(ピクセル)
        float	defaultAspect = defaultWidth / defaultHeight;   // アスペクト比
        float	currentAspect = currentWidth / currentHeight;
        float	rect_x=1.0f, rect_y=1.0f, rect_width=1.0f, rect_height=1.0f;
		float	ratio = Calc();

        // Stored before the rect changes so Update can tell when the screen size changes again.
        preWidth  = Screen.width;
        preHeight = Screen.height;

        if (!CamStartRectSave)
	    {
		    CamStartRect = cameraComponent.rect;
            CamStartRectSave = true;
	    }

        cameraComponent.rect = CamStartRect;

	    if (CamInitRect)
        {
            cameraComponent.rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
        }

        if (cameraComponent.orthographic)
        {
            if ( padding )
            {
                // Half the pixel height makes one world unit equal one screen pixel; the early
                // return skips all aspect handling.
                cameraComponent.orthographicSize = currentHeight / 2;
                cameraComponent.rect = new Rect( 0, 0, 1, 1);
                return;
            }

            if (heightSize <= 0)
		    {
			    // With the 640 default this gives a size of 320, so the design height fills the
			    // view vertically.
			    cameraComponent.orthographicSize = defaultHeight / 2;
            }
            else
            {
                // カメラ制御
                cameraComponent.orthographicSize = heightSize;
            }
        }

		// The screen is taller than the design (its aspect is smaller), so the rect is shrunk
		// vertically and centred, leaving bars above and below.
		if( defaultAspect > currentAspect && rectType != E_RectType.eRect_Width )	// アスペクト比で黒味の上下幅を変えます
        {
            // When false, no bars are added; the orthographic size grows by defaultAspect /
            // currentAspect so the full design width still fits.
            if (isRectChange)
            {
                // 縦は広い画面 上、下に黒
                rect_y      = cameraComponent.rect.y * ratio;
                rect_height = cameraComponent.rect.height * ratio;

                // For 640x1136 Calc returns about 0.376, so a full rect becomes y = (1 - 0.376) /
                // 2 = 0.312 with height 0.376.
                cameraComponent.rect = new Rect( cameraComponent.rect.x , (1.0f-ratio)/2.0f+rect_y, cameraComponent.rect.width, rect_height);
            }
            else
            {
		        //	カメラの描画距離変更で比率調整する
                cameraComponent.orthographicSize = cameraComponent.orthographicSize * (defaultAspect/currentAspect);
            }
        }
        else if (defaultAspect < currentAspect && rectType != E_RectType.eRect_Height)	// アスペクト比で黒味の左右幅を変えます
        {
            // 横は広い画面 左、右に黒
            rect_x     = cameraComponent.rect.x * ratio;
            rect_width = cameraComponent.rect.width * ratio;

            // For 1136x640 Calc returns 960 / 1136 = 0.845, so a full rect becomes x = (1 - 0.845)
            // / 2 = 0.0775 with width 0.845.
            cameraComponent.rect = new Rect((1.0f - ratio) / 2.0f + rect_x , cameraComponent.rect.y   , rect_width, cameraComponent.rect.height);
        }
    }

    /// <summary>
    /// Picks the smaller of the two screen/design rates and converts it into a screen fraction
    /// along the other axis. At 1136x640 both rates are 1.0 and 1.18, so it returns 1.0 * 960 /
    /// 1136 = 0.845 of the width.
    /// </summary>
    public float Calc()
    {
        // ウィンドウ幅、高さ取得
        float	currentHeight = Screen.height;  // 現在のスクリーンの高さ(ピクセル)
        float	currentWidth  = Screen.width;   // 現在のスクリーンの幅(ピクセル)

	    float	heightRate = currentHeight / GameHeight;
	    float	widthRate  = currentWidth  / GameWidth;

	    if( heightRate > widthRate )
	    {
		    return widthRate*GameHeight/currentHeight;
	    }
        else
        {
		    return heightRate*GameWidth/currentWidth;
        }
    }

    /// <summary>
    /// Returns the smaller screen/design rate, which is the uniform scale that fits the whole
    /// design on screen; 1136x640 gives 1.0 and 480x320 gives 0.5.
    /// </summary>
    public static float GetRatio()
    {
        // ウィンドウ幅、高さ取得
        float	currentHeight = Screen.height;  // 現在のスクリーンの高さ(ピクセル)
        float	currentWidth  = Screen.width;   // 現在のスクリーンの幅(ピクセル)

	    float	heightRate = currentHeight / GameHeight;
	    float	widthRate  = currentWidth  / GameWidth;

	    if( heightRate > widthRate )
	    {
		    return widthRate;
	    }
        else
        {
		    return heightRate;
        }
    }

    public static void SetScreenSize( float width , float height )
    {
        GameWidth = width;
        GameHeight = height;
    }

    void Update()
    {
        // Comparing against the size stored by init makes a resize or rotation re-fit the camera
        // without doing the work on every frame.
        if (preWidth != Screen.width || preHeight != Screen.height)
        {
            init();
        }
    }
}
