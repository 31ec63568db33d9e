/*
 * Shows the hint snapshots, one sprite per correct point, arranged in a centred grid of up to
 * three per row. Initialize must run first, because it builds the sprites from the weak-point
 * list. StartDisp lays them out and greys the points already found. It then chains a title effect,
 * an opening tween, a countdown from 5 and a closing tween before it calls onFinished.
 */
using System;
using UnityEngine;

public class CostumeGetSnapshotList : MonoBehaviour
{
  /// <summary>
  /// The countdown starts here; PlayCounter's label table covers only 0 to 5, so this cannot exceed
  /// 5.
  /// </summary>
  private static readonly int COUNT_NUM_MAX = 5;
  /// <summary>
  /// The horizontal and vertical spacing between grid cells, in local units.
  /// </summary>
  private static readonly float OFST_X = 210f;
  private static readonly float OFST_Y = 210f;
  /// <summary>
  /// The number of sprites per row.
  /// </summary>
  private static readonly int NUM_H_MAX = 3;

  private int cosId;
  private CostumeGetStageData stageData;
  private CostumeGetWeekPointList weekPointList;

  private UISprite[] sprites;

  [SerializeField]
  private GameObject goListRoot;
  [SerializeField]
  private GameObject goTitle;
  [SerializeField]
  private UISprite sprTimer;
  [SerializeField]
  private UISprite sprTimerNumber;
  [SerializeField]
  private GameObject prefabHakken;

  public Action onFinished;
  bool isGameStart;
  float timerCount = 0f;
  int countNum = COUNT_NUM_MAX;
  public void Initialize(CostumeGetStageData _stageData, CostumeGetWeekPointList _weekPointList) {
    this.stageData      = _stageData;
    this.weekPointList  = _weekPointList;
    this.cosId          = stageData.costumeId;

    // Formats as two digits, so costume 7 gives "07" in both the atlas name and the sprite names.
    string strCosId   = cosId.ToString("D2");
    var costumeData   = SingletonMonoBehaviour<CostumeMgr>.Instance.costumeDatas[cosId];
    var restNum       = SingletonMonoBehaviour<CostumeMgr>.Instance.correctNumMax - costumeData.holeNum;

    sprites = new UISprite[SingletonMonoBehaviour<CostumeMgr>.Instance.correctNumMax];

    for (int i = 0; i < sprites.Length; i++) {
      // Sprite i shows the snapshot of correctIdArray[i]; costume 7 with id 3 gives
      // "SnapCos07_03". The sprites are placed under the first child of this transform.
      sprites[i]            = NGUITools.AddChild<UISprite>(transform.GetChild(0).gameObject);
      sprites[i].atlas      = Resources.Load<UIAtlas>("AtlasCosChallenge" + strCosId);
      int idx               = weekPointList.correctIdArray[i];
      sprites[i].spriteName = "SnapCos" + strCosId + "_" + idx.ToString("D2");
      sprites[i].MakePixelPerfect();
      sprites[i].depth      = 5;
    }

    // Stays hidden until StartDisp.
    this.gameObject.SetActive(false);
  }
  public void StartDisp(Action onFinished,bool isDokihatsu = true) {
    this.onFinished = onFinished;
    this.isGameStart = isDokihatsu;

    //画像を配置
    var costumeData     = SingletonMonoBehaviour<CostumeMgr>.Instance.costumeDatas[cosId];
    int correctNumMax   = SingletonMonoBehaviour<CostumeMgr>.Instance.correctNumMax;
    // The row count is a ceiling division: 5 points with 3 per row gives (5 + 2) / 3 = 2.
    int hCount          = (correctNumMax + (NUM_H_MAX - 1)) / NUM_H_MAX;

    for (int i = 0; i < sprites.Length; ++i) {
      int idx           = weekPointList.correctIdArray[i];
      // Gives the number of sprites in this sprite's row. With a maximum of 5, indices 0–2 get 3
      // and indices 3–4 get 5 % 3 = 2.
      int inNumS        = ((correctNumMax < (i / NUM_H_MAX + 1) * NUM_H_MAX) ? (correctNumMax % NUM_H_MAX) : NUM_H_MAX);
      // Centres each row and the whole grid: a row of 2 sits at x -105 and +105, and 2 rows sit at
      // y +105 and -105.
      Vector2 ofst      = new Vector2((-OFST_X * (inNumS-1)) / 2, (OFST_Y * (hCount-1)) / 2);
      sprites[i].transform.localPosition = new Vector3(ofst.x + OFST_X * (i % NUM_H_MAX), ofst.y - OFST_Y * (i / NUM_H_MAX));
      sprites[i].depth  = 5;

      if (weekPointList.weekPoints[idx].isHit == true) {
        sprites[i].color = Color.gray;
        // The child count check adds the found effect only once, even when StartDisp runs again
        // for a hint.
        if (sprites[i].transform.childCount == 0) {
          // 発見エフェクト
          NGUITools.AddChild(sprites[i].gameObject, prefabHakken);
        }
      }
    }

    gameObject.SetActive(true);

    // タイトル演出
    SingletonMonoBehaviour<SSEffectMgr>.Instance.Play(SSEffectMgr.eEffectId.Memorize, "in_out", 1);
    // When the title effect finishes, OnFinishedTitleMoveSS plays the opening tween, which calls
    // OnFinishedOpen to start the countdown.
    SingletonMonoBehaviour<SSEffectMgr>.Instance.SetOnFinishedCallBack(SSEffectMgr.eEffectId.Memorize, OnFinishedTitleMoveSS);
  }
  public void OnFinishedTitleMoveSS() { 
    var goTween = goListRoot.GetComponent<UITweener>();
    goTween.PlayForward();
    goTween.SetOnFinished(OnFinishedOpen);
    SingletonMonoBehaviour<SSEffectMgr>.Instance.Stop(SSEffectMgr.eEffectId.Memorize);
  }
  public void OnFinishedOpen() {
    countNum = COUNT_NUM_MAX;
    PlayCounter(countNum);
  }
  void PlayCounter(int num) {
    // The label index is the number shown; index 0 gives an empty label and is played without the
    // count sound.
    string[] strCountLabel = {
      string.Empty,
      "count_one",
      "count_two",
      "count_three",
      "count_four",
      "count_five"
    };
    
    if(num > 0)
    {
      SoundDriver.PlaySe(SoundData.SeLabel.Count, true);
    }
    SingletonMonoBehaviour<SSEffectMgr>.Instance.Play(SSEffectMgr.eEffectId.Counter, strCountLabel[num], 1);
    SingletonMonoBehaviour<SSEffectMgr>.Instance.SetOnFinishedCallBack(SSEffectMgr.eEffectId.Counter, OnFinishedCounter);

  }

  private void OnFinishedCounter() {
    // Each counter effect that ends lowers the count, so 5, 4, 3, 2 and 1 are played before the
    // list closes.
    countNum--;
    if (countNum > 0) {
      PlayCounter(countNum);
    }
    else {
      SingletonMonoBehaviour<SSEffectMgr>.Instance.Stop(SSEffectMgr.eEffectId.Counter);
      sprTimer.gameObject.SetActive(false);
      var goTween = goListRoot.GetComponent<UITweener>();
      goTween.PlayReverse();
      goTween.SetOnFinished(OnFinishedClose);
    }
  }
  //! リストを閉じる
  public void OnFinishedClose() {
    gameObject.SetActive(false);
    // Only the start display, called with true, plays the start effect; hints bought later pass
    // false.
    if (isGameStart) {
      SingletonMonoBehaviour<SSEffectMgr>.Instance.Play(SSEffectMgr.eEffectId.Dokihatsu, 1);
    }
    if (onFinished != null) onFinished();
  }
}
