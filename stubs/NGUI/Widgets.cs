// Stand-in for NGUI (Tasharen's UI library): UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UILabel, UIFont, NGUIText, UIPanel, UIRoot, UIAnchor
using System;
using UnityEngine;

public class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public int absolute;
	}

	public AnchorPoint topAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
}

/// A rectangle of the UI: colour, size, depth and pivot. Nothing is drawn; the values are kept.
public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public delegate void OnDimensionsChanged();

	/// Called when width, height or pivot change.
	public OnDimensionsChanged onChange;
	public bool autoResizeBoxCollider;

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;
	[SerializeField] protected Texture mTexture;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public int width { get { return mWidth; } set { SetDimensions(value, mHeight); } }
	public int height { get { return mHeight; } set { SetDimensions(mWidth, value); } }
	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }
	public virtual Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

	public Pivot pivot
	{
		get { return mPivot; }
		set { if (mPivot != value) { mPivot = value; DimensionsChanged(); } }
	}

	public void SetDimensions(int w, int h)
	{
		if (w == mWidth && h == mHeight) return;
		mWidth = w;
		mHeight = h;
		DimensionsChanged();
	}

	void DimensionsChanged()
	{
		if (onChange != null) onChange();
	}

	/// Nothing is drawn here, so there is no geometry to rebuild.
	public void MarkAsChanged() { }

	/// Corners in world space: bottom-left, top-left, top-right, bottom-right.
	public Vector3[] worldCorners
	{
		get
		{
			int p = (int)mPivot;
			float x0 = -(p % 3) * 0.5f * mWidth;
			float y0 = -(2 - p / 3) * 0.5f * mHeight;
			float x1 = x0 + mWidth, y1 = y0 + mHeight;
			Transform t = transform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(x0, y0, 0f)), t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)), t.TransformPoint(new Vector3(x1, y0, 0f)) };
		}
	}
}

public class UIBasicSprite : UIWidget
{
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	[SerializeField] protected Flip mFlip = Flip.Nothing;

	public Flip flip { get { return mFlip; } set { mFlip = value; } }
}

public class UISprite : UIBasicSprite
{
	[SerializeField] string mSpriteName;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Material mMat;

	public Material material { get { return mMat; } set { mMat = value; } }
}

/// A bitmap font asset; labels keep a reference to it.
public class UIFont : MonoBehaviour
{
}

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] string mText = "";
	[SerializeField] UIFont mFont;
	[SerializeField] int mFontSize = 16;
	[SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public UIFont bitmapFont { get { return mFont; } set { mFont = value; } }
	public int fontSize { get { return mFontSize; } set { mFontSize = value; } }
	public NGUIText.Alignment alignment { get { return mAlignment; } set { mAlignment = value; } }
	public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; } }
	public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; } }
	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
}

/// Holds widgets: an alpha for all of them and an optional clip region (x, y centre; z, w size)
/// shifted by clipOffset, in the panel's local space.
public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector4 mClipRange;
	[SerializeField] Vector2 mClipOffset;

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
	public bool hasClipping { get { return mClipRange.z > 0f && mClipRange.w > 0f; } }
	public float width { get { return GetViewSize().x; } }

	/// Nothing is drawn here, so there are no draw calls to rebuild.
	public void Refresh() { }

	/// The clip size, or without clipping the screen in the UIRoot's units.
	public Vector2 GetViewSize()
	{
		if (hasClipping) return new Vector2(mClipRange.z, mClipRange.w);
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		float h = root != null ? root.activeHeight : Screen.height;
		return new Vector2(h * Screen.width / Screen.height, h);
	}

	/// Centre of the visible area in local space.
	public Vector2 viewCenter
	{
		get { return hasClipping ? new Vector2(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y) : Vector2.zero; }
	}

	/// Corners of the visible area in world space: bottom-left, top-left, top-right, bottom-right.
	public Vector3[] worldCorners
	{
		get
		{
			Vector2 c = viewCenter, s = GetViewSize() * 0.5f;
			Transform t = transform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(c.x - s.x, c.y - s.y, 0f)), t.TransformPoint(new Vector3(c.x - s.x, c.y + s.y, 0f)),
				t.TransformPoint(new Vector3(c.x + s.x, c.y + s.y, 0f)), t.TransformPoint(new Vector3(c.x + s.x, c.y - s.y, 0f)) };
		}
	}

	/// Whether a quad given by its world corners overlaps the clip region (always without clipping).
	public bool IsVisible(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
	{
		if (!hasClipping) return true;
		Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
		foreach (Vector3 w in new Vector3[] { a, b, c, d })
		{
			Vector3 p = transform.InverseTransformPoint(w);
			min = Vector2.Min(min, p);
			max = Vector2.Max(max, p);
		}
		Vector2 center = viewCenter, half = GetViewSize() * 0.5f;
		return max.x >= center.x - half.x && min.x <= center.x + half.x && max.y >= center.y - half.y && min.y <= center.y + half.y;
	}

	public bool IsVisible(UIWidget w)
	{
		Vector3[] corners = w.worldCorners;
		return IsVisible(corners[0], corners[1], corners[2], corners[3]);
	}
}

/// The top of an NGUI hierarchy: the virtual screen height the UI is laid out for.
public class UIRoot : MonoBehaviour
{
	public int manualWidth = 1280;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	public int activeHeight
	{
		get { return manualHeight > 0 ? manualHeight : Mathf.Clamp(Screen.height, minimumHeight, maximumHeight); }
	}
}

/// Keeps an object at a side of its container (or of the screen); only the settings are kept.
public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public GameObject container;
	public Side side = Side.Center;
}
