/*
 * Pairs a timer identifier with the callback to invoke for it. Both fields are public and can also
 * be set after the parameterless constructor.
 */
using System;
using UnityEngine;

namespace BrataRen.MergeDragons
{
	public class TimerListener
	{
		public string TimerID;
		public Action<string, double, double, EnumTimerStatus> Callback;

		public TimerListener() {}
		public TimerListener(string i_timerID, Action<string, double, double, EnumTimerStatus> i_callback)
		{	
			TimerID = i_timerID;
			Callback = i_callback;
		}
	}
}
