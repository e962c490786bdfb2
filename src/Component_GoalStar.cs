/*
 * Shows the goal info panel for GoalStarIndex while hovered and hides it when the hover ends.
 */
using UnityEngine;

public class Component_GoalStar : MonoBehaviour 
{
	public int GoalStarIndex;

	void OnHover(bool isOver)
	{
		if (isOver) Singleton<InLevel_UIEventHandler>.Instance.ShowGoalInfoPanel(GoalStarIndex);
		else Singleton<InLevel_UIEventHandler>.Instance.HideGoalInfoPanel(GoalStarIndex);
	}
}
