/*
 * Drives a draggable cursor. Dragging moves it in panel units, and while it is pressed it passes
 * its position to ValkyrieObj for scrolling. Clicking calls ValkyrieObj.OnClickHole, may show a
 * popup, and then hides the cursor. A pink highlight fades out over stopCntMax frames after the
 * last drag. While isInNearPoint is set, UpdateAnimation ties the cursor animation speed to a
 * distance.
 */
using UnityEngine;

public class CostumeGetCursorObj : MonoBehaviour
{
	[SerializeField]
	private ValkyrieObj valkyrieObj;
	[SerializeField]
	private UISprite holePink;
	[SerializeField]
	private GameObject goOshii;
	[SerializeField]
	private Animator animatorCursor;
	[SerializeField]
	private Animator animatorHole;
	[SerializeField]
	private Color[] colors;

	UIPanel uiPanel;

	int	stopCnt;
	int stopCntMax = 30;

	[SerializeField]
	private float animSpeedMax = 1f;
	[SerializeField]
	private float animSpeedMin = 0.8f;

	[SerializeField]
	private float animDistanceMax = 120f;
	[SerializeField]
	private float animDistanceMin = 20f;

	public bool isInNearPoint { get; set; }

	// Use this for initialization
	void Start ()
	{
		uiPanel = transform.root.GetComponent<UIPanel>();
		goOshii.SetActive(false);
	}

	// Update is called once per frame
	void Update ()
	{
		if(UICamera.touchCount > 0 && UICamera.IsPressed(gameObject)){
			valkyrieObj.UpdateScroll(transform.localPosition, uiPanel);
		}


		// Counts the frames since the last drag.
		stopCnt++;
		if(stopCnt > stopCntMax){
			stopCnt = stopCntMax;
		}
		// This curve keeps alpha near 0.7 for most of the count and then drops it fast: stopCnt 0
		// gives 0.7, 15 gives about 0.697, 27 gives about 0.40, and 30 gives 0.
		float alpha = (float)(stopCntMax-stopCnt)/(float)stopCntMax;
		alpha = (1f-alpha)*(1f-alpha)*(1f-alpha)*(1f-alpha)*(1f-alpha)*(1f-alpha)*(1f-alpha)*(1f-alpha);
		alpha = (1f-alpha);
		alpha *= 0.7f;
		holePink.GetComponent<AnimatedAlpha>().alpha = alpha;
	}

	public void OnDrag(Vector2 delta){
		stopCnt = 0;
		// Converts screen pixels to panel units: a delta.x of 10 on a 1000-pixel-wide screen with
		// a 640-wide panel moves the cursor 6.4.
		float moveX = (delta.x * uiPanel.width)/Screen.width;
		float moveY = (delta.y * uiPanel.height)/Screen.height;
		transform.localPosition += new Vector3(moveX , moveY);
	}

	public void OnClick(){
		isInNearPoint = false;
		valkyrieObj.OnClickHole();
		// isInNearPoint is cleared before OnClickHole and read after it, so the popup depends on
		// whether that call set it.
		if(isInNearPoint){
			goOshii.transform.localPosition = transform.localPosition;
			goOshii.SetActive(true);
			UITweener[] tweens = goOshii.GetComponentsInChildren<UITweener>();
			foreach(UITweener tween in tweens){
				tween.ResetToBeginning();
				tween.PlayForward();
				if(tween as TweenAlpha){
					// Only the TweenAlpha hides the popup when it finishes.
					tween.SetOnFinished(()=>{
						goOshii.SetActive(false);
					});
				}
			}
		}
		gameObject.SetActive(false);
	}

	internal void UpdateAnimation(float distance) {
		if (isInNearPoint)
		{
			if (distance >= animDistanceMax)
			{
				// Reaching animDistanceMax or beyond ends the near state and resets the speed.
				isInNearPoint = false;
				animatorCursor.speed = 1f;
			}
			else
			{
				distance = Mathf.Clamp(distance, animDistanceMin, animDistanceMax);
				// With the defaults 20 to 120, a distance of 70 gives t = 0.5 and a speed of 0.9,
				// and anything nearer than 20 is clamped to a speed of 1.
				float t = (distance - animDistanceMin) / (animDistanceMax - animDistanceMin);
				animatorCursor.speed = Mathf.Lerp(animSpeedMax, animSpeedMin, t);
			}
		}
		else
		{
			if (animatorCursor.speed != 1f)
			{
				animatorCursor.speed = 1f;
			}
		}
	}
}
