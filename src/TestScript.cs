/*
 * Fills a debug label on start with the app version, screen dpi, the size of the first child
 * UIPanel and the screen size, and offers button handlers that change game data for testing. The
 * handlers reset the save data, add luck or DP, unlock every costume, set every tutorial flag, or
 * load the KiiDebugMenu scene; most of them end with SaveMgr.Save(false).
 */
using System.Linq.Expressions;
using KiiCorp.Cloud.Storage;

public class TestScript : UnityEngine.MonoBehaviour {


    public UILabel debugInfo;

    private void Start () {
        
        // A UIPanel must exist on this object or a child, because its width and height are read
        // below.
        UIPanel panel = GetComponentInChildren<UIPanel>();

        
        string debug_info = "";

        // ビルドバージョンを表示します.
        debug_info += ("ver." + GameDefine.APP_VERSION + "\n");

        // 端末スペックを表示します.
        debug_info += ("dpi : " + UnityEngine.Screen.dpi + "\n");

        debug_info += ("UIPanel.width : " + panel.width + "\n");
        debug_info += ("UIPanel.height : " + panel.height + "\n");

        debug_info += ("Screen.width : " + UnityEngine.Screen.width + "\n");
        debug_info += ("Screen.height : " + UnityEngine.Screen.height + "\n");

        debugInfo.text = debug_info;
    }

    public void OnClickFormat()
    {
        // Only refreshes the home status after formatting; no Save call follows here.
        SaveMgr.SaveDataFormat();

        HomeStatusDisp.Initialize();
    }

    public void OnClickLuckPlus()
    {
        SingletonMonoBehaviour<StatusMgr>.Instance.AddLuck(0, 10);

        // ステータスの表示更新.
        HomeStatusDisp.Initialize();

        // データのセーブを行います.
        SaveMgr.Save(false);
    }

    public void OnClickDpPlus()
    {
        SingletonMonoBehaviour<StatusMgr>.Instance.AddDp(1000);

        // ステータスの表示更新.
        HomeStatusDisp.Initialize();

        // データのセーブを行います.
        SaveMgr.Save(false);
    }

    public void OnClickCostumeComplete()
    {
        // Stamina speed is checked after each costume, so StaminaSpeedLvUp may run more than once
        // in one pass.
        for (int i = 0; i < SingletonMonoBehaviour<CostumeMgr>.Instance.idxResCostumes.Length; i++)
        {
            SingletonMonoBehaviour<CostumeMgr>.Instance.AcquireCostume(i);

            // 誰か一人でもスタミナ回復速度LVアップ状態になるまで
            if (SingletonMonoBehaviour<StaminaMgr>.Instance.IsStaminaSpeedLvUp())
            {
                SingletonMonoBehaviour<StaminaMgr>.Instance.StaminaSpeedLvUp();
            }
        }

        // データのセーブを行います.
        SaveMgr.Save(false);
    }

    public void OnClickEventComplete()
    {
        // Counts up to but not including eFlags.Max, so Max itself is never set.
        for (int i = 0; i < (int)TutorialMgr.eFlags.Max; i++)
        {
            SingletonMonoBehaviour<TutorialMgr>.Instance.SetFlag((TutorialMgr.eFlags)i);
        }

        // データのセーブを行います.
        SaveMgr.Save(false);
    }


    public void OnClickCommDebugButton()
    {
        string sceneName = "KiiDebugMenu";
        if (string.IsNullOrEmpty(sceneName)) { return; }

        UnityEngine.Application.LoadLevel(sceneName);
    }

}
