using BrataRen.Framework.Core;

namespace BrataRen.Framework.GGAnalytics.SDK
{
	internal static class Util
	{
		/// <summary>
		/// Current time in whole seconds since the Unix epoch.
		/// </summary>
		public static long GetTime()
		{
			return TimeUtils.GetEpochTimestamp();
		}
	}
}
