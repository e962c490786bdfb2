// Stand-in for NGUI's UISprite: a widget showing one sprite of an atlas, named by spriteName.
// It holds the name; nothing is drawn.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName = "";

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (value == null) value = "";
			mSpriteName = value;
		}
	}
}
