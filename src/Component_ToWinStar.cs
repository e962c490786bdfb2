/*
 * Shows the to-win info panel through InLevel_UIEventHandler while the pointer hovers, and hides
 * it when the pointer leaves.
 */
using UnityEngine;

public class Component_ToWinStar : MonoBehaviour
{
	// === NGUI Event Handling ========================================================================
	private void OnHover (bool isOver)
	{
		if(isOver) InLevel_UIEventHandler.Instance.ShowToWinInfoPanel();
		else InLevel_UIEventHandler.Instance.HideToWinInfoPanel();
	}
}
