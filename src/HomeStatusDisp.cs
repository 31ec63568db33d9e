/*
 * Shows the luck and dp values from StatusMgr as number sprites. Each frame Update copies them
 * over unless isManualUpdate is set, in which case callers push values through ManualUpdate. Awake
 * publishes this as the static instance that the static Initialize and other classes use.
 */
using UnityEngine;

public class HomeStatusDisp : MonoBehaviour {

	[SerializeField] private UILabel labelLuck;
	[SerializeField] private UILabel labelDp;
	[SerializeField] private NumberSprites	numberLuck;				// HomeA Footer お気に入り度数字
	[SerializeField] private NumberSprites	numberDp;				// HomeA Footer ハートポイント数字

	private bool isInitialized = false;
	private int luckNum = 0;
	private int dpNum = 0;

	public bool isManualUpdate = false;


	public static HomeStatusDisp instance = null;

	void Awake() {
		instance = this;
	}

	// Use this for initialization
	void Start () {
		if (!isInitialized) _Initialize();
	}
	
	// Update is called once per frame
	void Update () {
		if (!isManualUpdate) ManualUpdate();
	}

	public void ManualUpdate() {
		ManualUpdate(SingletonMonoBehaviour<StatusMgr>.Instance.luckNum, SingletonMonoBehaviour<StatusMgr>.Instance.dpNum);
	}
	/// <summary>
	/// Only changed values are written to the sprites, so steady values cause no writes on each
	/// frame's call.
	/// </summary>
	public void ManualUpdate(int newLuckNum,int newDpNum) {
		if (luckNum != newLuckNum) {
			luckNum = newLuckNum;
			numberLuck.num = luckNum;
		}
		if (dpNum != newDpNum) {
			dpNum = newDpNum;
			numberDp.num = dpNum;
		}
	}

	/// <summary>
	/// Does nothing when no instance has woken yet.
	/// </summary>
	public static void Initialize() {
		if (HomeStatusDisp.instance) HomeStatusDisp.instance._Initialize();
	}

	void _Initialize() {
		luckNum = SingletonMonoBehaviour<StatusMgr>.Instance.luckNum;
		numberLuck.num = luckNum;
		
		dpNum = SingletonMonoBehaviour<StatusMgr>.Instance.dpNum;
		numberDp.num = dpNum;
		
		isInitialized = true;
	}
    
    public void SetDepthOnPopupWindow(PopupWindow popupWindow)
    {
        gameObject.SetActive(true);
        // Takes the popup's layer so this display is drawn on the same layer.
        gameObject.layer = popupWindow.gameObject.layer;
    }
    
    public void PlayDpPlusAnim()
    {
        numberDp.PlayCounterAnim();
    }
}
