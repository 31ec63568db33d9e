/*
 * Extension methods that compute a UIWidget's edges in its parent's local space. They use
 * transform.localPosition, the widget's pivot, and its width or height taken without the
 * transform's scale. The position is treated as the pivot point: a pivot on the requested edge
 * returns the position itself, a pivot on the opposite edge offsets it by the full size, and any
 * other pivot offsets it by half the size.
 */
using UnityEngine;

/// <summary>
/// UIWidgetを拡張するクラス
/// </summary>
static public class UIWidgetExtensions
{
	/// <summary>
	/// ローカル位置の左端を取得します
	/// </summary>
	public static float GetLocalLeft( this UIWidget self )
	{
		// For example, with x=100 and width=40, a left pivot gives 100, a right pivot gives 60,
		// and a centred pivot gives 80.
		switch( self.pivot )
		{
		case UIWidget.Pivot.TopLeft:
		case UIWidget.Pivot.Left:
		case UIWidget.Pivot.BottomLeft:
			return self.transform.localPosition.x;
		case UIWidget.Pivot.TopRight:
		case UIWidget.Pivot.Right:
		case UIWidget.Pivot.BottomRight:
			return self.transform.localPosition.x - self.width;
		}
		return self.transform.localPosition.x - ( self.width * 0.5f );
	}

	/// <summary>
	/// ローカル位置の右端を取得します
	/// </summary>
	public static float GetLocalRight( this UIWidget self )
	{
		// With the same x=100 and width=40, a left pivot gives 140, a right pivot gives 100, and a
		// centred pivot gives 120.
		switch( self.pivot )
		{
		case UIWidget.Pivot.TopLeft:
		case UIWidget.Pivot.Left:
		case UIWidget.Pivot.BottomLeft:
			return self.transform.localPosition.x + self.width;
		case UIWidget.Pivot.TopRight:
		case UIWidget.Pivot.Right:
		case UIWidget.Pivot.BottomRight:
			return self.transform.localPosition.x;
		}
		return self.transform.localPosition.x + ( self.width * 0.5f );
	}

	/// <summary>
	/// ローカル位置の下端を取得します
	/// </summary>
	public static float GetLocalBottom( this UIWidget self )
	{
		// Y grows upward here, so a top pivot subtracts the full height. For example, y=50 and
		// height=20 give 30 for a top pivot and 40 for a centred one.
		switch( self.pivot )
		{
		case UIWidget.Pivot.BottomLeft:
		case UIWidget.Pivot.Bottom:
		case UIWidget.Pivot.BottomRight:
			return self.transform.localPosition.y;
		case UIWidget.Pivot.TopLeft:
		case UIWidget.Pivot.Top:
		case UIWidget.Pivot.TopRight:
			return self.transform.localPosition.y - self.height;
		}
		return self.transform.localPosition.y - ( self.height * 0.5f );
	}

	/// <summary>
	/// ローカル位置の上端を取得します
	/// </summary>
	public static float GetLocalTop( this UIWidget self )
	{
		// Mirrors GetLocalBottom. With y=50 and height=20, a bottom pivot gives 70 and a centred
		// pivot gives 60.
		switch( self.pivot )
		{
		case UIWidget.Pivot.BottomLeft:
		case UIWidget.Pivot.Bottom:
		case UIWidget.Pivot.BottomRight:
			return self.transform.localPosition.y + self.height;
		case UIWidget.Pivot.TopLeft:
		case UIWidget.Pivot.Top:
		case UIWidget.Pivot.TopRight:
			return self.transform.localPosition.y;
		}
		return self.transform.localPosition.y + ( self.height * 0.5f );
	}
}
