/*
 * Detaching destroys the whole GameObject this component is attached to.
 */
using UnityEngine;

public class Component_Detachable : MonoBehaviour , IDetachable
{
	public void Detach()
	{
		Destroy(this.gameObject);
	}
}
