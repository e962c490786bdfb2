/*
 * Exposes a static Log method whose body does nothing with the message it receives.
 */
using UnityEngine;
using BrataRen.MergeDragons;

public class UniRateDebug
{
	public static void Log(object message)
	{
	}
}
