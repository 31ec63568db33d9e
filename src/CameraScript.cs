/*
 * Orbits the camera around a point using a yaw (xAngle), a pitch (yAngle) and a distance, driven
 * by keys, one-finger drags through InputScript and two-finger pinch or twist. Each Update turns
 * input into changes of xAngleGoal, yAngle and distance and sets isCameraRot; while that flag is
 * set, xAngle moves toward xAngleGoal by at most xSpeed degrees per frame and the camera is placed
 * around camTagPos. When the goal is reached the angle is wrapped into -180..180 and the flag
 * clears. Only on frames with no rotation does the camera follow targetPos, easing camTagPos
 * toward it when isSmooth is set.
 */
using UnityEngine;

/*
  カメラ制御クラス2
  ピンチ回転 移動対応
 */
public class CameraScript : MonoBehaviour {

    public bool isSmooth = true;
    /// <summary>
    /// Distance change per frame while z or x is held; the result is clamped to
    /// Mindistance..Maxdistance.
    /// </summary>
    private const float deltadist = 0.5f;
    private bool isCameraMov = false;
    private bool isCameraRot = false;
    public float distance = 20;
    /// <summary>
    /// Largest yaw step per frame toward xAngleGoal, in degrees.
    /// </summary>
    public float xSpeed   = 10;
    public float ySpeed   = 10;
    public float yAngle   = 45;
    /// <summary>
    /// Yaw change for each a/s key press and for each detected two-finger twist.
    /// </summary>
    public float RotAngle = 90;
    public float InitXAngle = 45;
    public float Mindistance = 30;
    public float Maxdistance = 100;
    public bool isInput = true;

    public Transform target;

    public Vector3 TargetPos
    {
        get { return targetPos; }
    }

    public float XAngle
    {
        get { return xAngle; }
    }

    /// <summary>
    /// targetPos is where the camera should orbit; camTagPos is where it orbits now and lags behind
    /// targetPos during a smooth follow.
    /// </summary>
    private Vector3 targetPos;
    private Vector3 camTagPos;
    private float xAngle = 0; // 横回転角
    private float xAngleGoal = 0; // 最終目標値
    /// <summary>
    /// StartVec is the finger-to-finger vector when two touches begin and stays fixed for the pinch
    /// test; RotStartVec is reset after every twist step.
    /// </summary>
    private Vector2 StartVec, RotStartVec;
    private float initDist = 0;
    /// <summary>
    /// Set when more than two touches are down, so the next two-finger frame records new reference
    /// vectors instead of comparing with old ones.
    /// </summary>
    private bool  initflag = false;

    // Use this for initialization
    void Start() 
	{
        if (rigidbody)
        {
            // Stops physics from turning the camera so only this script sets its rotation.
            rigidbody.freezeRotation = true;
        }
        xAngle = xAngleGoal = InitXAngle;
        targetPos = target.position;
        camTagPos = targetPos;
        Quaternion rotation = Quaternion.Euler(yAngle, xAngle, 0);
        Vector3 position = new Vector3(0, 0, -distance);
		// The offset (0,0,-distance) rotated by pitch and yaw puts the camera distance units
		// behind the target along its own view direction.
		Vector3 cameraPos = rotation * position + targetPos;
        transform.rotation = rotation;
        transform.position = cameraPos;
        isCameraMov = true;
    }

	// Update is called once per frame
	void Update () 
	{
        // 遠くに移動
        if (Input.GetKey("z"))
        {
            distance += deltadist;
            distance = Mathf.Clamp(distance, Mindistance, Maxdistance);
            // Setting the flag here also blocks the a/s checks below on frames when a zoom key is
            // held.
            isCameraRot = true;
        }
        // 近くに移動
        else if (Input.GetKey("x"))
        {
            distance -= deltadist;
            distance = Mathf.Clamp(distance, Mindistance, Maxdistance);
            isCameraRot = true;
        }

        // 見る方向を回転
        if (!isCameraRot)
        {
            // 右
            if (Input.GetKeyDown("a"))
            {
                xAngleGoal += RotAngle;
                isCameraRot = true;
            }
            // 左
            else if (Input.GetKeyDown("s"))
            {
                xAngleGoal -= RotAngle;
                isCameraRot = true;
            }
        }


        // 入力によるカメラ操作
        if (isInput)
        {
            if (Input.touchCount <= 1)
	        {
                if (InputScript.HitGUI)
                {
                    return;
                }
		        // Drag deltas are divided by 6, so a MovVec.x of 60 adds 10 degrees to the yaw
		        // goal.
		        if (InputScript.MovVec.sqrMagnitude != 0)
		        {
                    xAngleGoal += InputScript.MovVec.x / 6;
                    yAngle     -= InputScript.MovVec.y / 6;
                    isCameraRot = true;
                }
            }
	        else if (Input.touchCount == 2)
	        {
        		Touch t0 = Input.GetTouch(0);
        		Touch t1 = Input.GetTouch(1);
                // A newly placed finger, or a return from three or more touches, records fresh
                // reference vectors and distance.
                if (t0.phase == TouchPhase.Began ||
                    t1.phase == TouchPhase.Began ||
                    initflag )
			    {
				    // タッチ入力検知開始時間と角度を記録
				    StartVec = RotStartVec = t0.position - t1.position;
				    initDist = Vector2.Distance( t0.position , t1.position );
                    initflag = false;
			    }
                else if (t0.phase == TouchPhase.Moved || t1.phase == TouchPhase.Moved)
                {
        			if (initDist > 0)
			        {
				        // タッチ中
				        Vector2 v = t0.position - t1.position;
				        float	angle;
				        float   lastDistance;
				        //
				        //	カメラズーム関係
				        //
				        // 入力時のベクトルと入力中のベクトルの角度差を取る角度差が小さければピンチズーム
				        angle = Vector2.Angle( StartVec , v );
				        // A near-parallel finger vector counts as a pinch; spreading the fingers
				        // (zoomRatio>1) divides distance, moving the camera closer.
				        if( angle < 8.0f )
				        {
					        // 前回距離との差を見る
					        lastDistance = Vector2.Distance( t0.position , t1.position );
					        float zoomRatio = lastDistance / initDist;
					        distance /= zoomRatio;
					        distance = Mathf.Clamp(distance, Mindistance, Maxdistance);
					        // Using the current spread as the next reference makes each frame's
					        // zoom relative to the previous frame.
					        initDist = lastDistance;
                            isCameraRot = true;
                        }
				
				        //
				        //	カメラ回転関係
				        //
				        // 今のベクトルが、左右どちらにいくかの角度で35度以上あれば変更する
				        angle = Vector2.Angle( RotStartVec , v );
				        // Each 35 degrees of turn between the fingers gives one RotAngle step;
				        // RotStartVec is then reset so a longer turn gives further steps.
				        if( angle >= 35.0f )
				        {
					        float naiseki;	// 内積の計算結果
					        float gaiseki;	// 入力のベクトル向きを知るための外積の計算結果
					        // 内積と外積を使う
					        // 入力時の角度と入力終了角度の外積を取り時計回りか反時計回りか知る事が出来る。
					        naiseki = Vector2.Dot( RotStartVec , v );
					        gaiseki = RotStartVec.x*v.y - RotStartVec.y*v.x;

					        // The sign of the 2D cross product, taken through Atan2 with the dot
					        // product, tells which way the fingers turned; positive means
					        // counter-clockwise in screen coordinates.
					        if( Mathf.Atan2( gaiseki , naiseki ) > 0 )
					        {
                                xAngleGoal += RotAngle;
						        isCameraRot = true;
						        RotStartVec = v;
					        }
					        else
					        {
                                xAngleGoal -= RotAngle;
						        isCameraRot = true;
						        RotStartVec = v;
					        }
				        }
			        }
                }
            }
            else
            {
                initflag = true;
            }

            // Keeps rotating on later frames until xAngle has caught up with a goal set by drags
            // or twists.
            if (xAngleGoal != xAngle)
            {
                isCameraRot = true;
            }
        }

        if (isCameraRot)
        {
            // ピタッと指定の値にしない
            float	subAngle = xAngleGoal - xAngle;
            // With goal 90, xAngle 0 and xSpeed 10 the camera turns 10 degrees per frame and
            // arrives on the ninth frame.
            xAngle += Mathf.Clamp( subAngle , -xSpeed , xSpeed);

            Quaternion rotation = Quaternion.Euler(yAngle, xAngle, 0);
            Vector3 position = new Vector3(0, 0, -distance);
            Vector3 cameraPos = rotation * position + camTagPos;
            transform.rotation = rotation;
            transform.position = cameraPos;

            // アングル修正
            if (xAngleGoal == xAngle)
            {
                // ちょっとした処理だけど
                // 同じ角度で動いた時に
                // はみ出した角度が累積みたいなので
                // -180 〜 180の枠に収めてやって
                // 同じ位置で数字だけ変わるみたいな事も起きないようにする
                // 目標値を再設定して常に目標値との差分で動作
                xAngle = xAngleGoal = CameraScript.ClampAngle(xAngle, -180.0f, 180.0f);

                // このフラグを立て続けない
                isCameraRot = false;
            }
        }
        // 右左の回転も動いてない
        else
        {
            // 移動がなければ最後に動き終わった位置に対してカメラ制御する
            if (isCameraMov)
            {
                // カメラ制御新しい座標に移動
                Quaternion rotation = Quaternion.Euler(yAngle, xAngle, 0);
                Vector3 position = new Vector3(0, 0, -distance);
                Vector3 cameraPos = rotation * position + targetPos;
                transform.rotation = rotation;
                // Smooth follow moves camTagPos 20% of the remaining gap per frame; otherwise it
                // jumps to targetPos at once.
                if (isSmooth)
                {
                    Vector3 v = targetPos - camTagPos;
                    camTagPos += v * 0.2f;
                    transform.position = rotation * position + camTagPos;
                }
                else
                {
                    transform.position = cameraPos;
                    camTagPos = targetPos;
                }

                // Snapping within 0.1 units ends the easing, which would otherwise only get closer
                // without ever arriving.
                if (Vector3.Distance(targetPos , camTagPos) < 0.1f)
                {
                    camTagPos = targetPos;
                    isCameraMov = false;
                }
            }
        }
    }

    //
    // 回転角制御
    //
    private static float ClampAngle(float angle, float min, float max) 
	{
        // こういう事をやっているのは、角度を比較するときに１８０度を基準にした数値を見ることが多いので
        // −１８０ 〜 １８０で今の向きを表すようにするため
		if( angle < -180)
		{
			angle += 360;
		}
		if( angle > 180)
		{
			angle -= 360;
		}
        return Mathf.Clamp(angle, min, max);
    }

    public void SetTarget( Transform trans )
    {
        target = trans;
        // Only the position at the time of the call is stored; Update reads targetPos, not target,
        // so later movement of trans is not followed until SetTarget is called again.
        targetPos = trans.position;
        isCameraMov = true;
    }
}
