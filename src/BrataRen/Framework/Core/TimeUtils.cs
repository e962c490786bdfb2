/*
 * Converts between UTC DateTime values and whole seconds counted from the Unix epoch, and reads
 * the current time as either.
 */
using System;

namespace BrataRen.Framework.Core
{
	public static class TimeUtils
	{
        public static DateTime GetCurrentDate()
        {
            return DateTime.UtcNow;
        }

        /// <summary>
        /// This method is deprecated, please use GetEpochTimestamp instead
        /// </summary>
        [Obsolete("This method is deprecated, please use GetEpochTimestamp instead")]
		public static long GetTime()
		{
            return GetEpochTimestamp();
        }

        public static long GetEpochTimestamp()
        {
            return TimeUtils.ToEpochSeconds(GetCurrentDate());
        }
        
        public static DateTime FromEpochSeconds( long totalSeconds )
        {
            return Epoch.AddSeconds(totalSeconds);
        }

        public static long ToEpochSeconds( DateTime timestamp )
        {
            // DateTime subtraction does not convert by Kind, so a local-time value is measured as
            // if it were UTC. Floor rounds toward negative infinity: 1.7 s after the epoch gives
            // 1, and 0.5 s before it gives -1.
            return (long)Math.Floor((timestamp - Epoch).TotalSeconds);
        }

        private readonly static DateTime Epoch = new DateTime( 1970/*unix epoch time*/, 1/*JAN*/, 1, 0, 0, 0, 0/*millis*/, DateTimeKind.Utc );
	}
}
