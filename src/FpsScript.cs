/*
 * Shows the frame rate on the attached GUIText, recalculated about every half second as frames
 * counted divided by real elapsed time.
 */
using UnityEngine;

/*
    フレームレート表示用
    Fpsと表示されたGUiTextに取り付けて使用します
*/

public class FpsScript : MonoBehaviour {

	// 更新間隔（秒）
	private const float INTERVAL = 0.5f;
	
	// 経過時間
	private float oldTime = 0;
	
	// 経過フレーム数
	private int frame = 0;

	// フレームレート値
	private float frameRate = 0;

    public FpsScript()
	{
	}

    void Start () 
	{
        oldTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Real time since startup is unaffected by Time.timeScale; for example 31 frames in 0.52 s
    /// shows FPS:59.62.
    /// </summary>
    void Update () 
	{
        // フレーム数を加算
        frame++;
        
        // 経過時間を取得
        float time = Time.realtimeSinceStartup - oldTime;

        // 更新時間を超えたら
        if (time >= INTERVAL) {
            // フレームレート値を計算
            frameRate = frame / time;

            // フレームレート値をテキストに設定
            guiText.text = "FPS:" + frameRate.ToString("f2");

            // 保持データ初期化
            oldTime = Time.realtimeSinceStartup;
            frame = 0;
        }
    }
}
