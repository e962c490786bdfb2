// Stand-in for NGUI's UIButtonScale: scales tweenTarget when the button is hovered or pressed.
// There is no hover or press here, so it only holds its target (the object itself when unset).
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;

	void Start()
	{
		if (tweenTarget == null) tweenTarget = transform;
	}
}
