/*
 * Once, in Awake, moves the object to a side or corner of UICamera's viewport. The viewport rect
 * fractions are scaled by the screen size to get a screen point, that point is converted to world
 * space, and then Offset is added while the object's own z is kept. For the Left and Right
 * anchors, the object's current y is kept.
 */
using UnityEngine;

public class AnchorScript : MonoBehaviour {
	/// <summary>
	/// アンカーの種類
	/// </summary>
	public enum E_Anchor
	{
		Left,
		Right,
		LeftUp,
		LeftDown,
		RightUp,
		RightDown
	}

	public Camera UICamera;
	public E_Anchor anchortype;
	public Vector2 Offset;

	bool isYMove = true;
	/// <summary>
	/// アタッチされたオブジェクトの位置をアンカーポイントに移動する
	/// </summary>
	void Awake () {
		// 現状値
		float pos_x = transform.position.x;
		float pos_y = transform.position.y;

		// 引数に指定されたアンカーに従って座標を計算
		// このオブジェクトに、計算された座標を代入する
		switch(anchortype)
		{
			// 左
		case E_Anchor.Left:
			// Viewport rect values are 0–1 fractions, so a rect x of 0.25 on an 800-pixel-wide
			// screen gives pos_x 200.
			pos_x = Screen.width * UICamera.rect.x;
				isYMove = false;
			break;
			// 右
		case E_Anchor.Right:
			pos_x = Screen.width * (UICamera.rect.x + UICamera.rect.width);
				isYMove = false;
			break;
			// 左上
		case E_Anchor.LeftUp:
			pos_x = Screen.width * UICamera.rect.x;
			pos_y = Screen.height * (UICamera.rect.y + UICamera.rect.height);
			break;
			// 左下
		case E_Anchor.LeftDown:
			pos_x = Screen.width * UICamera.rect.x;
			pos_y = Screen.height * UICamera.rect.y;
			break;
			// 右上
		case E_Anchor.RightUp:
			pos_x = Screen.width * (UICamera.rect.x + UICamera.rect.width);
			pos_y = Screen.height * (UICamera.rect.y + UICamera.rect.height);
			break;
			// 右下
		case E_Anchor.RightDown:
			pos_x = Screen.width * (UICamera.rect.x + UICamera.rect.width);
			pos_y = Screen.height * UICamera.rect.y;
			break;
		}
		Vector3 pos = new Vector3(pos_x,pos_y,0);
		pos = UICamera.ScreenToWorldPoint(pos);
		// For Left and Right, pos_y was never set to a screen value, so its converted result is
		// thrown away and the world y is restored.
		if(!isYMove){
			pos.y = transform.position.y;
		}
		pos.z = transform.position.z;
		pos.x += Offset.x;
		pos.y += Offset.y;

		transform.position = pos;
	}

	void Update () {
	}
}
