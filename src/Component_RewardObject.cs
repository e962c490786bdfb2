/*
 * While the pointer hovers over the object, shows the tooltip, and hides it on leave. A null
 * tooltip is ignored.
 */
using UnityEngine;

public class Component_RewardObject : MonoBehaviour
{
	public GameObject tooltip = null;
	
	// === NGUI Event Handling ========================================================================
	private void OnHover(bool isOver)
	{
		if(tooltip != null) tooltip.SetActive(isOver);
	}
}
