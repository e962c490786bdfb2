// Stand-in for NGUI's UIAnchor: places its object on a side (or the centre) of a container object,
// using the container's UIWidget size when it has one. As NGUI does by default, it anchors once, on
// its first Update, and then switches itself off.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Camera uiCamera;
	public GameObject container;
	public Side side = Side.Center;

	void Update()
	{
		if (container == null) return;
		float x = 0f, y = 0f;
		UIWidget widget = container.GetComponent<UIWidget>();
		if (widget != null)
		{
			float hw = widget.width * 0.5f, hh = widget.height * 0.5f;
			if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft) x = -hw;
			if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight) x = hw;
			if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight) y = -hh;
			if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight) y = hh;
		}
		Vector3 p = container.transform.TransformPoint(new Vector3(x, y, 0f));
		transform.position = new Vector3(p.x, p.y, transform.position.z);
		enabled = false;
	}
}
