/*
 * Shows a bouncing tutorial arrow made with NGUI. Instantiate loads the "TutorialArrow" prefab
 * from Resources, adds it as a child of a target, stores it in the static instance and calls
 * StartDisp, which picks the pointing direction and starts the TweenPosition. Destroy hides the
 * arrow, clears the static reference if it points here, and removes the object.
 */
using UnityEngine;

/// <summary>
/// チュートリアル矢印オブジェクト
/// </summary>
public class TutorialArrowObj : MonoBehaviour
{
    #region プロパティ変数
    /// <summary>
    /// チュートリアル矢印インスタンス
    /// </summary>
    public static TutorialArrowObj instance = null;
    #endregion

    #region インスタンス生成
    /// <summary>
    /// オブジェクトから、インスタンスを生成
    /// </summary>
    /// <param name="parentObj">親にするオブジェクト</param>
    /// <param name="ofst">表示位置のオフセット値</param>
    /// <param name="isFlip">矢印を反転させるかどうか</param>
    /// <returns>生成したインスタンス</returns>
    public static TutorialArrowObj Instantiate(GameObject parentObj, float ofst=0f, bool isFlip=false)
    {
        GameObject arrowObj = NGUITools.AddChild(parentObj, Resources.Load<GameObject>("TutorialArrow"));

        // Only the latest arrow is kept; creating another one replaces this reference without
        // removing the old arrow.
        instance = arrowObj.GetComponent<TutorialArrowObj>();

        instance.StartDisp(parentObj, ofst, isFlip);

        return instance;
    }
    #endregion

    #region チュートリアル矢印スタート
    /// <summary>
    /// チュートリアル矢印スタート
    /// </summary>
    /// <param name="parentObj">The parent object.</param>
    /// <param name="ofst">Ofst.</param>
    /// <param name="isFlip">If set to <c>true</c> is flip.</param>
    public void StartDisp(GameObject parentObj, float ofst, bool isFlip=false)
    {
        gameObject.SetActive(true);

        UISprite sprite = GetComponent<UISprite>();
        TweenPosition tweenPos = GetComponent<TweenPosition>();
        transform.parent = parentObj.transform;
        if (isFlip == false)
        {
            sprite.pivot = UIWidget.Pivot.Top;
            sprite.flip = UIBasicSprite.Flip.Nothing;
            transform.localPosition = new Vector3(0, ofst, 0);
        }
        else
        {
            sprite.pivot = UIWidget.Pivot.Bottom;
            sprite.flip = UIBasicSprite.Flip.Vertically;
            transform.localPosition = new Vector3(0, ofst, 0);
            // Negates the whole from and to vectors, so the bounce is mirrored below the parent.
            tweenPos.from *= -1;
            tweenPos.to *= -1;
        }
        // The offset is added after any flip. Example: from y 20, to y 0, ofst 50 and flipped
        // gives a bounce from 30 to 50. A second StartDisp on the same arrow adds the offset
        // again.
        tweenPos.from.y += ofst;
        tweenPos.to.y += ofst;

        tweenPos.PlayForward();
    }
    #endregion

    #region チュートリアル矢印の削除
    /// <summary>
    /// チュートリアル矢印の削除
    /// </summary>
    public void Destroy()
    {
        gameObject.SetActive(false);
        if (instance == this) instance = null;
        // The one-argument call resolves to Unity's Object.Destroy, not this method.
        Destroy(gameObject);
    }
    #endregion
}
