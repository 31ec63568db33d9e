/*
 * Counts real elapsed time against a limit while enabled, and draws the remaining minutes and
 * seconds with alert colours and a beep in the last ten seconds. When time runs out it calls
 * onTimeUp from UpdateDisp.
 */
using System;
using UnityEngine;

public class CostumeGetTimer : MonoBehaviour
{
  [SerializeField]
  private NumberSprites min;
  [SerializeField]
  private NumberSprites sec;
  [SerializeField]
  private UISprite coron;
  [SerializeField]
  private UnityEngine.Color colorAlert;
  [SerializeField]
  private UnityEngine.Color colorTimeup;
  
  private float time;
  public Action onTimeUp;

  int limitTime = 30;

  // Use this for initialization
  void Start() {
    time = 0f;
  }
  // Update is called once per frame
  void Update() {
    // Time passes only while the component is enabled, since Unity calls Update only on enabled
    // behaviours; this is how callers pause it.
    time += RealTime.deltaTime;
    float timeRemed = limitTime - time;
    if (timeRemed <= 0f) {
      time = limitTime;
      timeRemed = 0f;
    }
    UpdateDisp();
  }
  public void UpdateDisp() {
    float timeRemed = limitTime - time;
    if (timeRemed <= 0f) {
      time = limitTime;
      timeRemed = 0f;
      // It fires on every UpdateDisp at zero, so the receiver has to disable the timer.
      if (onTimeUp != null) onTimeUp();
    }

    // Adding 0.99 rounds up to whole seconds: 9.2 left shows 0:10, and 60.5 left gives 61.49,
    // which shows 1:01.
    int m = (int)((timeRemed + 0.99f) / 60f);
    int s = (int)((timeRemed + 0.99f) % 60f);
    
    // Beeps once whenever the displayed second changes while 1 to 10 seconds remain.
    if (m == 0 && s > 0 && s <= 10 && sec.num != s) {
      SoundDriver.PlaySe(SoundData.SeLabel.Countershort,true);
    }
    min.SetNumber(m);
    sec.SetNumber(s);

    UnityEngine.Color c = UnityEngine.Color.white;
    if (timeRemed == 0f) {
      c = colorTimeup;
    }
    else if (timeRemed < 10f) {
      c = colorAlert;
    }
    // Colours are reapplied only on a change: zero uses the time-up colour, under ten seconds the
    // alert colour, and otherwise white.
    if (coron.color != c) {
      coron.color = c;
      min.SetColor(c);
      sec.SetColor(c);
    }
  }
  //! 制限時間のセットと表示のリセット
  public void SetLimitTime(int second) {
    limitTime = second;
    time = 0f;
    UpdateDisp();
    // Setting a limit redraws the full time but leaves the timer stopped; Reset does the same with
    // the current limit.
    enabled = false;
  }
  //! リセット
  public void Reset() {
    SetLimitTime(limitTime);
  }
}
