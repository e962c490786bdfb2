// Stand-in for NGUI's UIWidget: the base of everything NGUI draws. Here nothing is drawn; a widget
// holds its colour, alpha, depth and size so that the game and the host can read them back.
using UnityEngine;

public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mDepth = 0;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;

	UIDrawCall mDrawCall;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = Mathf.Max(2, value); }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = Mathf.Max(2, value); }
	}

	/// <summary>The draw call of the widget's panel; its render queue follows the panel's start queue and the depth.</summary>
	public UIDrawCall drawCall
	{
		get
		{
			if (mDrawCall == null) mDrawCall = new UIDrawCall();
			UIPanel panel = GetComponentInParent<UIPanel>();
			mDrawCall.renderQueue = (panel != null ? panel.startingRenderQueue : 3000) + mDepth;
			return mDrawCall;
		}
	}
}
