// Stand-in for NGUI's UIPanel: the container that batches the widgets under it into draw calls.
// Nothing is drawn; it holds its alpha and the render queue its draw calls start at.
using UnityEngine;

public class UIPanel : UIRect
{
	public int startingRenderQueue = 3000;

	[SerializeField] float mAlpha = 1f;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}
}
