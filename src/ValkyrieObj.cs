/*
 * Drives a costume view where the player opens peepholes in a masked costume sprite. It swaps
 * GirlSprite instances per costume, places holes already recorded in CostumeMgr, and handles pinch
 * zoom, one-finger drag and cursor-following scroll. Hole taps are tested against the weak point
 * list: a hit records the hole through CostumeMgr and saves, while a near miss and a full miss
 * play different voices. Coroutines wait for the hole animation, then call onFinishedHoleAnim and
 * clear isAnimationHole. Most movement acts on transform.GetChild(0), so the first child must be
 * the content root.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ValkyrieObj : MonoBehaviour
{
	// ===== editor =====
	[SerializeField] Camera targetCamera;
	[SerializeField] GameObject girlSpriteParent;
	[SerializeField] GirlSprite girlSprite;
	[SerializeField] CostumeGetCursorObj cursorObj;
	[SerializeField] UISprite sprHoleCursor;
	[SerializeField] BoxCollider2D colliderDragArea;
	[SerializeField] GameObject prefabPeephole;
	[SerializeField] Animation animCosChange;
	[SerializeField] ParticleSystem[] particleCosChange;
	[SerializeField] ParticleSystem[] particleHoleOpen;
	[SerializeField] ParticleSystem[] particleCosGet;
	[SerializeField] CostumeGetWeekPointList weekpointList;
	[SerializeField] InputScript inputScript;
    [SerializeField] Shader maskShader;

	public bool isDragScroll = false;
	private bool isInitialized = false;

	/// <summary>
	/// Stored zoom and offset applied to the first child by SetCostumeWithMask and StartZoomIn.
	/// Peepholes are scaled by 1/valkyrieScale.
	/// </summary>
	public float valkyrieScale = 1.0f;
	public Vector2 valkyriePos = new Vector2(0.0f,0.0f);

	public Action onFinishedHoleAnim;

	/// <summary>
	/// Pool of peephole objects reused across costumes, where slot i holds the costume's i-th
	/// opened hole.
	/// </summary>
	private List<GameObject> peepholes = new List<GameObject>();


    public static bool isOverrideCostumeIdAct = false;

	// 拡大率の下限
	private readonly float SCALE_MIN = 1.0f;
	// 拡大率の上限
	private readonly float SCALE_MAX = 2.3f;

	// 穴の数カウンタ
	private int openedNum = 0;

	// 穴開けアニメーションフラグ
	public bool isAnimationHole = false;

	void Start()
	{
		if(!isInitialized)
		{
		}
	}

	void LateUpdate()
	{
		// ピンチ操作による拡大率変更
		if(inputScript && InputScript.type == InputScript.E_InputType.eInputType_MultiTouch)
		{
			Debug.Log("PinchScale" + InputScript.PinchScale);
			// PinchScale multiplies the current scale each frame, clamped to SCALE_MIN..SCALE_MAX.
			// For example, 1.5 × 2.0 = 3.0 is clamped to 2.3.
			float newScale = transform.localScale.x * InputScript.PinchScale;
			newScale = Mathf.Clamp(newScale, SCALE_MIN, SCALE_MAX);
			transform.localScale = new Vector3(newScale, newScale, 1.0f);
		}
	}

	// コスチュームの変更をローカル保存に反映
	public void OnClickChangeCostume()
	{
		// Commits the costume and option currently active in CostumeMgr, then plays every change
		// particle.
		SingletonMonoBehaviour<CostumeMgr>.Instance.ChangeCostume(SingletonMonoBehaviour<CostumeMgr>.Instance.costumeIdAct, SingletonMonoBehaviour<CostumeMgr>.Instance.optionIdAct);
		if(particleCosChange != null)
		{
			for(int i=0; i<particleCosChange.Length; i++)
			{
				particleCosChange[i].Play();
			}
		}
	}

	internal void ChangeCostumeFromList (int cosId, int optId = 0)
	{
		ChangeCostume(cosId, optId);

		CostumeMgr.CostumeData costumeData = SingletonMonoBehaviour<CostumeMgr>.Instance.costumeDatas[cosId];
		
		if(girlSprite)
        {
			if(animCosChange != null)
			{
				animCosChange.enabled = true;
				animCosChange.Play();
			}
		}
	}

	// 表示する衣装を差し替える
	internal void ChangeCostume( int cosId, int optId = 0 )
	{
		if(girlSprite)
		{
			girlSprite.DestroyWithMask();
		}

		// The last argument asks for the mask whenever the costume has not been acquired.
		girlSprite = GirlSprite.InstantiateWithMask(cosId, optId, girlSpriteParent, !SingletonMonoBehaviour<CostumeMgr>.Instance.costumeDatas[cosId].isAcquired);
	}

	// マスク付きで衣装を表示し、開けた穴を配置し直す
	internal void SetCostumeWithMask(int cosId)
	{
		if(girlSprite)
        {
            UnityEngine.Object.DestroyImmediate(girlSprite.gameObject);
		}

		girlSprite = GirlSprite.InstantiateWithMask(cosId, 0, girlSpriteParent, true);
        // Taps on the new sprite go to OnClick, which moves the hole cursor.
        girlSprite.SetTapEvent( this.OnClick, null );

		CostumeMgr.CostumeData costumeData = SingletonMonoBehaviour<CostumeMgr>.Instance.costumeDatas[cosId];
		SingletonMonoBehaviour<CostumeMgr>.Instance.SetCostumeIdAct(cosId);

		if(!costumeData.isAcquired)
        {
			// Counteracts the content scale so holes keep their size. For example, a scale of 2
			// gives holes a scale of 0.5.
			float scaleCancel = 1.0f / this.valkyrieScale;
			if(sprHoleCursor)
			{
				// 開けた穴の数
				openedNum = costumeData.holeNum;
				for(int i=0; i<openedNum; i++)
				{
					if(i >= peepholes.Count)
					{
						GameObject hole = NGUITools.AddChild(prefabPeephole.transform.parent.gameObject, prefabPeephole);
						peepholes.Add(hole);
					}
					peepholes[i].SetActive(true);
                    // Each opened hole is placed at the weak point whose id was recorded, keeping
                    // the prefab's z.
                    int holeId = costumeData.holeId[i];
					Vector2 pos = weekpointList.weekPoints[holeId].transform.position;
					peepholes[i].transform.position = new Vector3(pos.x, pos.y, prefabPeephole.transform.position.z);
					peepholes[i].transform.localScale = new Vector3(scaleCancel, scaleCancel, scaleCancel);
				}
			}
		}

		// Applies the stored offset and zoom to the content root; the two-argument Vector3 leaves
		// z at 0.
		transform.GetChild(0).localPosition = new Vector3(valkyriePos.x, valkyriePos.y);
		transform.GetChild(0).localScale = new Vector3(valkyrieScale, valkyrieScale, valkyrieScale);

		isInitialized = true;
	}

	//! 衣装詳細画面表示用設定
	public void SetPositionForDetailView()
	{
		transform.GetChild(0).localPosition = Vector3.zero;
		transform.GetChild(0).localScale = Vector3.one;
	}

	internal void PlayGetCostume( EventDelegate.Callback onFinished )
	{
		TweenColor tween = this.GetComponent<TweenColor>();

		// Fades the mask out with this object's TweenColor and the mask shader. When the fade
		// finishes, OnFinishGetFadeOut and then the caller's callback run in the order added.
		// particleCosGet needs at least two entries.
		TweenColor costumeTween = girlSprite.MaskFadeOut( tween, this.maskShader );
        EventDelegate.Add(costumeTween.onFinished, new EventDelegate.Callback(this.OnFinishGetFadeOut));
        EventDelegate.Add(costumeTween.onFinished, onFinished);

        particleCosGet[0].Play();
    }

    void OnFinishGetFadeOut()
    {
        particleCosGet[1].Play();
	}

	// --------------------
	//
	// Drag
	//
	// --------------------
	public void OnDrag(Vector2 delta)
	{
		// One finger only, so a pinch does not also pan.
		if(isDragScroll && Input.touchCount == 1)
		{
			transform.GetChild(0).localPosition += (Vector3)delta;
			// 画面からはみ出さないように
			Vector3 moveV = new Vector3();
			// Each axis is corrected by at most one side. If sides[0].x is positive the content
			// shifts back by it; otherwise a negative sides[2].x is undone. The y axis works the
			// same way with sides[1] and sides[3].
			Vector3[] sides = girlSprite.GetSides();
			if(sides[0].x > 0.0f)
			{
				moveV.x = -sides[0].x;
			}
			else if(sides[2].x < 0.0f)
			{
				moveV.x = -sides[2].x;
			}

			if(sides[1].y < 0.0f)
			{
				moveV.y = -sides[1].y;
			}
			else if(sides[3].y > 0.0f)
			{
				moveV.y = -sides[3].y;
			}
			transform.GetChild(0).position += moveV;
		}
	}

	public void OnClick()
	{
		Debug.Log("ValkyrieObj.OnClick()");
		if(sprHoleCursor && sprHoleCursor.isVisible)
		{
			// Finds the tap point in the cursor's local space by briefly setting the world
			// position, reading the local position, then restoring it. The tween therefore
			// animates over 0.2 s from the old spot.
			Vector3 localPosOrg = cursorObj.transform.localPosition;
			Vector3 pos = UICamera.lastWorldPosition;
			pos.z = cursorObj.transform.position.z;
			cursorObj.transform.position = new Vector3(pos.x, pos.y, cursorObj.transform.position.z);
			Vector3 localPosTap = cursorObj.transform.localPosition;
			cursorObj.transform.localPosition = localPosOrg;
			TweenPosition tw
				= TweenPosition.Begin(cursorObj.gameObject, 0.2f, localPosTap);
			tw.method = UITweener.Method.EaseInOut;
		}
	}

	// カーソルにあわせて指定範囲からはみ出ないように移動
	public void UpdateScroll(Vector3 cursorPos, UIPanel uiPanel)
	{
		// Scrolls only while the hole cursor lies outside the drag collider.
		if(!colliderDragArea.OverlapPoint(sprHoleCursor.transform.position))
		{
			Vector2 moveV = new Vector2();
			Rect dragArea = new Rect();
			// Builds the drag area in screen offsets from the screen centre, and cursorPos is
			// compared against this rect directly.
			dragArea.center = targetCamera.WorldToScreenPoint(colliderDragArea.transform.position);
			dragArea.center -= new Vector2(Screen.width/2, Screen.height/2);
			dragArea.width = colliderDragArea.size.x;
			dragArea.height = colliderDragArea.size.y;
			dragArea.center -= new Vector2(dragArea.width/2, dragArea.height/2);
			
			if(cursorPos.x < dragArea.xMin)
			{
				// Records how far the cursor lies past the area, with its sign. For example, with
				// xMin of -100 and a cursor at -130, moveV.x is -30.
				moveV.x = cursorPos.x - dragArea.xMin;
			}
			else if(cursorPos.x > dragArea.xMax)
			{
				moveV.x = cursorPos.x - dragArea.xMax;
			}
			
			if(cursorPos.y < dragArea.yMin)
			{
				moveV.y = cursorPos.y - dragArea.yMin;
			}
			else if(cursorPos.y > dragArea.yMax)
			{
				moveV.y = cursorPos.y - dragArea.yMax;
			}
			
			// Re-centres the offset into screen coordinates and converts it to world space.
			// Dividing by 12 makes each call move only a fraction, so the scroll is gradual.
			moveV.x += Screen.width/2;
			moveV.y += Screen.height/2;
			moveV = targetCamera.ScreenToWorldPoint(moveV);
			moveV /= 12;// 速さ決め打ち
			transform.GetChild(0).Translate(-moveV);

			// 画面からはみ出さないように
			Vector3 viewMoveV = new Vector3();
			// Same edge correction as OnDrag, applied after the scroll step.
			Vector3[] sides = girlSprite.GetSides();
			if(sides[0].x > 0.0f)
			{
				viewMoveV.x = -sides[0].x;
			}
			else if(sides[2].x < 0.0f)
			{
				viewMoveV.x = -sides[2].x;
			}
			
			if(sides[1].y < 0.0f)
			{
				viewMoveV.y = -sides[1].y;
			}
			else if(sides[3].y > 0.0f)
			{
				viewMoveV.y = -sides[3].y;
			}
			transform.GetChild(0).position += viewMoveV;
		}
	}

	public void OnClickHole()
	{
		Debug.Log("ValkyrieObj.OnClickHole()");
		if(sprHoleCursor)
		{
			isAnimationHole = true;
			GameObject pinhole;
			// The new hole's slot is the active costume's current holeNum, reused from the pool
			// when one exists.
			int holeIndex = SingletonMonoBehaviour<CostumeMgr>.Instance.costumeDatas[SingletonMonoBehaviour<CostumeMgr>.Instance.costumeIdAct].holeNum;
			if(peepholes.Count <= holeIndex)
			{
				pinhole = NGUITools.AddChild(transform.GetChild(0).gameObject, prefabPeephole);
				peepholes.Add(pinhole);
			}
			else
			{
				pinhole = peepholes[holeIndex];
			}
			pinhole.SetActive(true);
			pinhole.transform.position = new Vector3(sprHoleCursor.transform.position.x, sprHoleCursor.transform.position.y, sprHoleCursor.transform.position.z);
			float scaleCancel = 1.0f / this.valkyrieScale;
			pinhole.transform.localScale = new Vector3(scaleCancel, scaleCancel, scaleCancel);
			
			Animator anim = pinhole.GetComponentInChildren<Animator>();
			anim.enabled = true;
			anim.Play("HoleOpen");
			CommonAnimationEvent commonEvent = anim.GetComponent<CommonAnimationEvent>();
			SoundDriver.PlaySe((int)IdxResCS.IdxRes_SoundCosGet.eID.seOpen, true);
			//hitObjectの接触確認
			CostumeGetWeekpointObj hitObject = null;
			
			if(weekpointList)
			{
				// The hit radius is 72 and the near radius 140, both as passed to GetHitObj.
				float size = 2*36;
				float nearSize = 2*70;
				hitObject = weekpointList.GetHitObj(sprHoleCursor.transform.position, size);
				
				if(hitObject != null)
				{
					//穴あけ成功した場合の処理
					Debug.Log("穴あけ成功！");
					anim.SetBool("isSuccess", true);
                    this.StartCoroutine("HoleSuccessOpenCoroutine", anim );
					hitObject.Hit();
					// Records the weak point id and the hole's local position, then saves
					// immediately.
					SingletonMonoBehaviour<CostumeMgr>.Instance.OpenPeepHole(hitObject.id, pinhole.transform.localPosition);
					SaveMgr.Save();
					SoundDriver.PlayVoice((int)IdxResCS.IdxRes_SoundCosGet.eID.voOpenFind01);
					particleHoleOpen[0].transform.position = new Vector3(sprHoleCursor.transform.position.x, sprHoleCursor.transform.position.y, particleHoleOpen[0].transform.position.z);
					particleHoleOpen[0].Play();
				}
				else
				{
					//穴あけ失敗した場合の処理
					anim.SetBool("isSuccess", false);
                    this.StartCoroutine("HoleFailedOpenCoroutine", anim );
					hitObject = weekpointList.GetHitObj(sprHoleCursor.transform.position, nearSize);
					if(hitObject != null)
					{
						Debug.Log("穴あけ惜しい！");
						cursorObj.isInNearPoint = true;
						hitObject.HitNear();
						SoundDriver.PlayVoice((int)IdxResCS.IdxRes_SoundCosGet.eID.voOpenInNear);
					}
					else
					{
						Debug.Log("穴あけ失敗！");
                        
                        if ( GameDefine.iOS == false ) {
                            // Range with int bounds excludes 2, so each of the two voices plays
                            // half the time; on iOS only voOpenNothing00 plays.
                            int rnd = UnityEngine.Random.Range( 0, 2 );
                            int voice_id = ( rnd > 0 ) ? (int)IdxResCS.IdxRes_SoundCosGet.eID.voOpenNothing00 : (int)IdxResCS.IdxRes_SoundCosGet.eID.voOpenNothing01;
                            SoundDriver.PlayVoice( voice_id );
                        }
                        else {
                            SoundDriver.PlayVoice( (int)IdxResCS.IdxRes_SoundCosGet.eID.voOpenNothing00 );
                        }
					}
				}
			}
		}
	}

	// 穴開け成功アニメーションの終了待ち
    IEnumerator HoleSuccessOpenCoroutine( Animator animator )
    {
        Debug.Log("成功穴あけ開始");
        // Skips one frame so the animation started this frame is running, then waits until layer 0
        // enters a transition.
        yield return null;
        while( !animator.IsInTransition( 0 ) )
        {
            yield return null;
        }
        Debug.Log( "穴あいた" );
        this.OnFinishedHoleAnim( null );
    }

	// 穴開け失敗アニメーションの終了待ち
	IEnumerator HoleFailedOpenCoroutine( Animator animator )
	{
		Debug.Log("失敗穴あけ開始");
		yield return null;
        // The failure path waits until the animator's renderer is disabled or gone.
        while( animator.renderer && animator.renderer.enabled )
        {
			yield return null;
		}
		Debug.Log( "穴あいた" );
		this.OnFinishedHoleAnim( null );
	}

	// 開けるアニメーションが終了したとき
	public void OnFinishedHoleOpen(GameObject go)
	{
	}

	// 穴開けが終了したとき
	public void OnFinishedHoleAnim(GameObject go)
	{
		// The listener runs before isAnimationHole is cleared.
		if(onFinishedHoleAnim != null)
		{
			onFinishedHoleAnim();
		}

		isAnimationHole = false;
	}

	// 最低距離のポイントまでの距離を求める
	public float GetDistanceNearestPoint()
	{
		float dist = float.MaxValue;
		CostumeGetWeekpointObj nearestP = weekpointList.GetNearestPoint(sprHoleCursor.transform.position);
		if(nearestP)
		{
			dist = Vector2.Distance(sprHoleCursor.transform.position, nearestP.transform.position);
			// Dividing by lossyScale.x gives the distance in unscaled units. When no point is
			// found, float.MaxValue is returned.
			dist /= this.transform.lossyScale.x;
		}
		
		return dist;
	}

	public TweenScale StartZoomIn()
	{
		GameObject target = transform.GetChild(0).gameObject;
		// Both tweens run for 1 s after a 0.5 s delay toward the stored zoom and offset. The scale
		// tween is returned so the caller can react when it ends.
		TweenScale ts = TweenScale.Begin(target, 1.0f, new Vector3(valkyrieScale, valkyrieScale, valkyrieScale));
		TweenPosition tp = TweenPosition.Begin(target, 1.0f, valkyriePos);
        ts.delay = 0.5f;
        tp.delay = 0.5f;
		ts.steeperCurves = true;
		tp.steeperCurves = true;
		ts.method = UITweener.Method.EaseInOut;
		tp.method = UITweener.Method.EaseInOut;

		return ts;
	}
}
