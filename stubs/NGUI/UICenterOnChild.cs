// Stand-in for NGUI's UICenterOnChild: scrolls its scroll view so that one child sits in the centre.
// Nothing scrolls here; CenterOn holds the object it was asked to centre on.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	GameObject mCenteredObject;

	/// <summary>The object last centred on.</summary>
	public GameObject centeredObject { get { return mCenteredObject; } }

	public void CenterOn(Transform target)
	{
		mCenteredObject = target != null ? target.gameObject : null;
	}
}
