/*
 * Describes one loading step: a set of scenes loaded together, plus how the loading display
 * behaves while they load.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// シーケンス（読み込むシーンの組とロード中表示の設定）
/// </summary>
public class Seq
{
    /// <summary>
    /// ロード中表示の終わらせ方
    /// </summary>
    public enum eDisplayMode
    {
        AutoDisplay,
        ManualDisplay,
    }

    private string[] sceneNames;

    public Seq(params string[] sceneNames)
    {
        this.sceneNames = sceneNames;
    }

    /// <summary>
    /// ロード中を表示するかどうか
    /// </summary>
    public bool isDisplayLoading = true;

    /// <summary>
    /// 表示モード
    /// </summary>
    public eDisplayMode displayMode = eDisplayMode.AutoDisplay;

    /// <summary>
    /// シーンを加算ロードし、そのAsyncOperationのリストを返す
    /// </summary>
    public ArrayList LoadScenesAsync()
    {
        ArrayList aopList = new ArrayList();
        foreach (string sceneName in this.sceneNames)
        {
            // Each call starts every listed scene loading additively, in constructor order, and
            // waits for none; with no names the list is empty.
            aopList.Add(Application.LoadLevelAdditiveAsync(sceneName));
        }
        return aopList;
    }
}
