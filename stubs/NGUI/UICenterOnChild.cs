// Stand-in for NGUI's UICenterOnChild: scrolls its scroll view so that one child sits in the centre.
// Nothing scrolls here, so CenterOn does nothing.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public void CenterOn(Transform target)
	{
	}
}
