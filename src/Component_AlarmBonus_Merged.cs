/*
 * Calls GGAlarmClockManager.OnAlarmsMerge once, when this component awakes.
 */
using UnityEngine;

public class Component_AlarmBonus_Merged : MonoBehaviour 
{
	void Awake()
	{
		BrataRen.MergeDragons.GGAlarmClockManager.OnAlarmsMerge();
	}
}
