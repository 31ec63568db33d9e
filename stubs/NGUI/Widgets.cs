// Stand-in for NGUI's widgets and panels (UIRect, UIWidget, UISprite, UI2DSprite, UILabel, NGUIText,
// UIAtlas, UIPanel, UIRoot, AnimatedAlpha, AnimatedColor): they keep the state the scripts set and
// read; nothing is drawn, and anchors are only recorded.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;
		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public abstract float alpha { get; set; }

	/// <summary>The nearest UIRect above this one.</summary>
	public UIRect parent
	{
		get { Transform p = transform.parent; return p != null ? p.GetComponentInParent<UIRect>() : null; }
	}

	public void SetAnchor(GameObject go) { SetAnchor(go != null ? go.transform : null); }
	public void SetAnchor(Transform t) { SetAnchor(t, 0, 0, 0, 0); }
	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		SetAnchor(go != null ? go.transform : null, left, bottom, right, top);
	}

	void SetAnchor(Transform t, int left, int bottom, int right, int top)
	{
		leftAnchor = new AnchorPoint(0f) { target = t, absolute = left };
		bottomAnchor = new AnchorPoint(0f) { target = t, absolute = bottom };
		rightAnchor = new AnchorPoint(1f) { target = t, absolute = right };
		topAnchor = new AnchorPoint(1f) { target = t, absolute = top };
	}
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	public Color color = Color.white;
	public int depth;
	public Pivot pivot = Pivot.Center;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;
	[SerializeField] AspectRatioSource mKeepAspectRatio = AspectRatioSource.Free;
	[SerializeField] float mAspectRatio = 1f;

	public override float alpha { get { return color.a; } set { color.a = value; } }

	/// <summary>While an aspect ratio is kept, setting one side sets the other.</summary>
	public int width
	{
		get { return mWidth; }
		set
		{
			mWidth = value;
			if (mKeepAspectRatio != AspectRatioSource.Free && mAspectRatio > 0f) mHeight = Mathf.RoundToInt(mWidth / mAspectRatio);
		}
	}
	public int height
	{
		get { return mHeight; }
		set
		{
			mHeight = value;
			if (mKeepAspectRatio != AspectRatioSource.Free) mWidth = Mathf.RoundToInt(mHeight * mAspectRatio);
		}
	}

	/// <summary>Setting it keeps the current width to height ratio.</summary>
	public AspectRatioSource keepAspectRatio
	{
		get { return mKeepAspectRatio; }
		set
		{
			mKeepAspectRatio = value;
			if (value != AspectRatioSource.Free && mHeight != 0) mAspectRatio = (float)mWidth / mHeight;
		}
	}
	public float aspectRatio { get { return mAspectRatio; } }

	public bool isVisible { get { return isActiveAndEnabled && color.a > 0.001f; } }

	/// <summary>Sizes the widget to its art; the placeholder art has no size, so the base keeps it.</summary>
	public virtual void MakePixelPerfect() { }
}

public class UIBasicSprite : UIWidget
{
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	public Flip flip = Flip.Nothing;
	public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName = string.Empty;
}

public class UI2DSprite : UIBasicSprite
{
	public Sprite sprite2D;

	public override void MakePixelPerfect()
	{
		if (sprite2D == null) return;
		Rect r = sprite2D.rect;
		if (r.width < 2f || r.height < 2f) return;
		width = Mathf.RoundToInt(r.width);
		height = Mathf.RoundToInt(r.height);
	}
}

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;
	/// <summary>0 means no limit.</summary>
	public int maxLineCount;
}

/// <summary>An atlas asset: it holds no sprites here.</summary>
public class UIAtlas : MonoBehaviour { }

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] float mWidth;
	[SerializeField] float mHeight;
	public int depth;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	/// <summary>The panel's size; unless set, the screen's.</summary>
	public float width { get { return mWidth > 0f ? mWidth : Screen.width; } set { mWidth = value; } }
	public float height { get { return mHeight > 0f ? mHeight : Screen.height; } set { mHeight = value; } }

	/// <summary>The midpoints of the left, top, right and bottom edges, in world space or relative to the given transform.</summary>
	public Vector3[] GetSides(Transform relativeTo)
	{
		float w = width / 2f, h = height / 2f;
		Vector3[] sides = {
			transform.TransformPoint(new Vector3(-w, 0f, 0f)),
			transform.TransformPoint(new Vector3(0f, h, 0f)),
			transform.TransformPoint(new Vector3(w, 0f, 0f)),
			transform.TransformPoint(new Vector3(0f, -h, 0f)),
		};
		if (relativeTo != null)
			for (int i = 0; i < sides.Length; i++) sides[i] = relativeTo.InverseTransformPoint(sides[i]);
		return sides;
	}
}

/// <summary>The root of the interface; its object also holds the root UIPanel.</summary>
public class UIRoot : MonoBehaviour { }

/// <summary>An alpha an Animation would drive: applied to the widget or panel whenever it changes.</summary>
public class AnimatedAlpha : MonoBehaviour
{
	public float alpha = 1f;
	float mApplied = 1f;

	void LateUpdate()
	{
		if (alpha == mApplied) return;
		mApplied = alpha;
		UIRect rect = GetComponent<UIRect>();
		if (rect != null) rect.alpha = alpha;
	}
}

/// <summary>A colour an Animation would drive: applied to the widget whenever it changes.</summary>
public class AnimatedColor : MonoBehaviour
{
	public Color color = Color.white;
	Color mApplied = Color.white;

	void LateUpdate()
	{
		if (color.r == mApplied.r && color.g == mApplied.g && color.b == mApplied.b && color.a == mApplied.a) return;
		mApplied = color;
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = color;
	}
}
