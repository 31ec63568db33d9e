/*
 * Shows a random home-screen message on this object's UILabel, choosing among IdxRes_HomeMessage
 * entries whose first record is flagged isRandom. ChangeMessage can be called from outside and
 * initializes on demand.
 */
using UnityEngine;
using System.Collections.Generic;

public class HomeMessageMgr : MonoBehaviour {
    private UILabel uiLabelMessage;
    private IdxResCS.File<IdxResCS.IdxRes_HomeMessage> idxResFile;

    // Use this for initialization
    void Start()
    {
        Initialize();
        ChangeMessage();
    }


    // 初期セットアップ
    void Initialize()
    {
        if (!uiLabelMessage)
        {
            uiLabelMessage = GetComponent<UILabel>();
        }

        idxResFile = new IdxResCS.File<IdxResCS.IdxRes_HomeMessage>("IdxRes/IdxRes_HomeMessage");

        ChangeMessage();
    }

    // メッセージ切り替え
    public void ChangeMessage()
    {
        // Lets outside callers use this before Start has run.
        if (!uiLabelMessage)
        {
            Initialize();
        }

        // ランダム表示対象のメッセージをピックアップ
        List<int> randomList = new List<int>(idxResFile.Count);
        for (int i = 0; i < idxResFile.Count; i++)
        {
            if (idxResFile[i][0].isRandom)
            {
                randomList.Add(i);
            }
        }

        // The int overload of Random.Range excludes the maximum, so with 3 flagged entries it
        // picks 0, 1 or 2.
        int randomMessageId = UnityEngine.Random.Range(0, randomList.Count);
        IdxResCS.IdxRes_HomeMessage messageData = idxResFile[randomList[randomMessageId]][0];
        uiLabelMessage.text = messageData.text;
    }
}
