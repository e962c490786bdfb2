// Stand-in for NGUI's UITexture: a widget showing the part of a texture given by uvRect.
// It holds the rect; nothing is drawn.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Rect uvRect
	{
		get { return mRect; }
		set { mRect = value; }
	}
}
