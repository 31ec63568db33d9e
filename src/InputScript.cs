/*
 * Each frame turns the current touches into one of three input states plus two per-frame measures,
 * kept in static fields for other scripts to read. The static type also serves as last frame's
 * state. A measure is produced only when the previous frame had the same finger count; otherwise
 * it resets to neutral.
 */
using UnityEngine;

/// <summary>
/// シーンの入力ヘルパー
/// 毎フレーム、タッチから入力の種類・ピンチの倍率・1本指の移動量・GUI上のタッチかを求める
/// </summary>
public class InputScript : MonoBehaviour
{
	public enum E_InputType
	{
		eInputType_None,
		eInputType_SingleTouch,
		eInputType_MultiTouch,
	}

	// 今フレームの入力の種類
	public static E_InputType type = E_InputType.eInputType_None;
	// 2本指の間隔の前フレームとの比（ピンチしていなければ1）
	public static float PinchScale = 1f;
	// 1本指の前フレームからの移動量（スクリーン座標）
	public static Vector2 MovVec = Vector2.zero;
	// タッチがNGUIのオブジェクトの上にあるか
	public static bool HitGUI = false;

	private Vector2 lastPos;
	private float lastDistance;

	void Update()
	{
		PinchScale = 1f;
		MovVec = Vector2.zero;
		HitGUI = UICamera.touchCount > 0;

		if (Input.touchCount >= 2) {
			Touch t0 = Input.GetTouch(0);
			Touch t1 = Input.GetTouch(1);
			float distance = Vector2.Distance(t0.position, t1.position);
			// 2本目が置かれたフレームは基準を取るだけ
			if (type == E_InputType.eInputType_MultiTouch && t0.phase != TouchPhase.Began && t1.phase != TouchPhase.Began && lastDistance > 0f) {
				// Ratio of the finger gap to last frame's gap: going from 100 to 120 pixels gives
				// 1.2, and closing to 80 gives 0.8.
				PinchScale = distance / lastDistance;
			}
			lastDistance = distance;
			type = E_InputType.eInputType_MultiTouch;
		}
		else if (Input.touchCount == 1) {
			Touch t = Input.GetTouch(0);
			// 指が置かれたフレームと、2本指から戻ったフレームは動いていない
			if (type == E_InputType.eInputType_SingleTouch && t.phase != TouchPhase.Began) {
				MovVec = t.position - lastPos;
			}
			lastPos = t.position;
			type = E_InputType.eInputType_SingleTouch;
		}
		else {
			type = E_InputType.eInputType_None;
		}
	}
}
