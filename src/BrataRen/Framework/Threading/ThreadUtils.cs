/*
 * Runs an Action on a new normal-priority thread through one shared ParameterizedThreadStart that
 * casts its argument back to Action. It returns the started thread so callers can interrupt or
 * join it.
 */
using System;
using System.Threading;
using UnityEngine.Events;

namespace BrataRen.Framework.Threading
{
	public class ThreadUtils
	{
		public ThreadUtils()
		{
		}

		private static ParameterizedThreadStart ptrd = new ParameterizedThreadStart(
			(object action) =>
			{
				((System.Action) action)();
			});

		public static Thread runOnThread(System.Action i_action)
		{
			Thread threadAction = new Thread(ptrd);
			threadAction.Priority = ThreadPriority.Normal;
			threadAction.Start(i_action);
			return threadAction;
		}
	}
}
