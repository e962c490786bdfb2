// Stand-in for NGUI's UIDrawCall: the batch a widget is drawn in. Nothing is drawn; it holds the
// render queue its panel gives it.
using UnityEngine;

public class UIDrawCall
{
	public int renderQueue = 3000;
}
