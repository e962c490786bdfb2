// Stand-in for NGUI's UILabel: a text widget. It holds its text and effect; nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None }

	[SerializeField] string mText = "";
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;

	public string text
	{
		get { return mText; }
		set
		{
			if (value == null) value = "";
			mText = value;
		}
	}

	public Effect effectStyle
	{
		get { return mEffectStyle; }
		set { mEffectStyle = value; }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; }
	}
}
