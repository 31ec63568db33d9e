/*
 * Drives the loading phase between sequences. Start clears any earlier loading display, creates
 * the fade, hides its own children and copies display settings from Loading.nextSeq. After one
 * skipped frame, each Update moves Preview_Load and Seq_Load under a persistent Loading root and
 * steps a state machine. In Active it starts the fade, hides the preview, shows its own children
 * when loading is displayed and starts the async loads. Progress averages their progress; at 100
 * it removes the AudioListener and, unless display is manual, destroys the root. The static
 * s_loading marks the instance that created the root.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// シーケンサ読み込み終了フェーズの制御
/// </summary>
public class Seq_Load_Main : MonoBehaviour
{
    /// <summary>
    /// Set only by the instance that creates the Loading root; non-null means the loading display
    /// is up, as DispLoading reports.
    /// </summary>
    private static Seq_Load_Main s_loading = null;

    /// <summary>
    /// Destroys the Loading root immediately, with everything moved under it, and clears s_loading;
    /// does nothing when no root is recorded.
    /// </summary>
    public static void EndDisplayLoading()
    {
        if (s_loading == null)
        {
            return;
        }
        DestroyImmediate(s_loading.loading.gameObject);
        s_loading = null;
    }

    private enum eProc
    {
        Active,
        Progress,
        End
    }

    /// <summary>
    /// 処理状況
    /// </summary>
    private eProc proc = eProc.Active;

    /// <summary>
    /// 読み込み進捗値
    /// </summary>
    private float progress = 0.0f;

    /// <summary>
    /// Coreオブジェクト
    /// </summary>
    private Transform loading = null;

    /// <summary>
    /// プレビューロードが完了するまで待つ数
    /// </summary>
    private int waitPreviewLoad = 1;

    /// <summary>
    /// ロード完了を待つAsyncOperationのリスト
    /// </summary>
    private ArrayList aopList = new ArrayList();

    /// <summary>
    /// ロード中を表示するかどうか
    /// </summary>
    private bool isDisplayLoading = true;

    /// <summary>
    /// 表示モード
    /// </summary>
    private Seq.eDisplayMode displayMode = Seq.eDisplayMode.AutoDisplay;
    
    // Use this for initialization
    void Start()
    {
        EndDisplayLoading();
        Fade.fadeObject.Instantiate();
        // All children start inactive; the Active phase reactivates them only when
        // isDisplayLoading is set.
        for (int i=0 , l=this.transform.childCount ; i<l ; ++i )
        {
            SetActiveForTargetAndAllChildren(this.transform.GetChild(i), false);
        }

        if (Loading.nextSeq != null)
        {
            this.isDisplayLoading = Loading.nextSeq.isDisplayLoading;
            this.displayMode = Loading.nextSeq.displayMode;
        }
    }
    
    // Update is called once per frame
    void Update()
    {
        // プレビュー生成を待つ数が有効なら 待つ
        if (waitPreviewLoad > 0)
        {
            // With the initial value 1, the first Update only counts down and the work starts on
            // the second frame.
            waitPreviewLoad--;

            return;
        }

        // Coreオブジェクトを探して nullなら作る
        this.loading = Find.FindChild(null, "Loading");
        if (this.loading == null)
        {
            // The root is created only if no object named Loading exists, and only then does this
            // instance become s_loading.
            this.loading = new GameObject("Loading").transform;
            s_loading = this;
        }

        // プレビューLoadをLoadingの子に移動
        Transform t = Find.FindChild(null, "Preview_Load");
        if (t != null)
        {
            t.parent = this.loading;
        }

        // 進行フェーズ中にロード中のオブジェクトがDestoryされないように移動
        t = Find.FindChild(null, "Seq_Load");
        if (t != null)
        {
            t.parent = this.loading;
        }

        // Keeps the root and the objects moved under it alive while the next scenes load.
        MonoBehaviour.DontDestroyOnLoad(this.loading);

        bool isFinish = false;
        switch (this.proc)
        {
            case eProc.Active:
                Fade.fadeObject.StartFadeIn(null);
                Fade.fadeObject.isStop = true;
                // プレビューの子供のGameObjectを非アクティブにする

                Transform pre = Find.FindAnyWay(this.loading, "Preview_Load");
                if (pre)
                {
                    for (int i = 0, l = pre.childCount; i < l; ++i)
                    {
                        // アクティブを解除していき 再帰
                        SetActiveForTargetAndAllChildren(pre.GetChild(i), false);
                    }
                }
                // 自分の子供のGameObjectを再アクティブにする
                if (this.isDisplayLoading)
                {
                    for (int i = 0, l = this.transform.childCount; i < l; ++i)
                    {
                        // アクティブ解除が終わっているので 再アクティブ
                        SetActiveForTargetAndAllChildren(this.transform.GetChild(i), true);
                    }
                }

                // ロードを集める
                if (Loading.nextSeq != null)
                {
                    // The returned list replaces the empty default; without nextSeq the list stays
                    // empty and Progress ends on its first frame.
                    this.aopList = Loading.nextSeq.LoadScenesAsync();
                }
                isFinish = true;
                break;

            case eProc.Progress:
                float totalProgress = 0.0f;
                foreach (AsyncOperation op in this.aopList)
                {
                    totalProgress += op.progress;
                }
                // An empty list finishes before the division below, so it never divides by zero.
                if (this.aopList.Count == 0)
                {
                    isFinish = true;
                    break;
                }
                // The mean of all operations scaled to percent, e.g. two operations at 1.0 and 0.5
                // give 75.
                totalProgress = totalProgress / this.aopList.Count;
                this.progress = totalProgress * 100.0f;
                if (this.progress >= 100)
                {
                    this.progress = 100.0f;
                    isFinish = true;
                }
                break;
        }

        if (isFinish)
        {
            switch (this.proc)
            {
                case eProc.Active:
                    // Active always finishes in one frame, so Progress begins on the next Update.
                    this.proc = eProc.Progress;
                    break;

                case eProc.Progress:
                    AudioListener listener = this.transform.GetComponent<AudioListener>();
                    if (listener != null)
                    {
                        GameObject.Destroy(listener);
                    }
                    // ロード中表示を終えるかどうか
                    if (this.displayMode != Seq.eDisplayMode.ManualDisplay)
                    {
                        EndDisplayLoading();
                    }

                    this.proc = eProc.End;
                    break;
            }
        }
    }

    /// <summary>
    /// ロード中かどうか
    /// </summary>
    public static bool DispLoading()
    {
        if (s_loading != null)
        {
            return true;
        }
        return false;
    }

    // 指定のTransform以下の子を再帰でアクティブ非アクティブに
    private static void SetActiveForTargetAndAllChildren(Transform transform, bool active)
    {
        // Recurses depth-first, setting each object before its children; a null transform ends
        // that branch.
        if (transform == null)
        {
            return;
        }
        transform.gameObject.SetActive(active);
        for (int i = 0, l = transform.childCount; i < l; ++i)
        {
            SetActiveForTargetAndAllChildren(transform.GetChild(i), active);
        }
    }
}
