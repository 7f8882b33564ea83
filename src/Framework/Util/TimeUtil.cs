using System;

namespace Galletor.Hunter.Framework.Util
{
    /// <summary>
    /// Unix timestamps in seconds; DateTimes are local time.
    /// </summary>
    public static class TimeUtil
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static int DateTimeToTimestamp(DateTime time)
        {
            return (int)(time.ToUniversalTime() - Epoch).TotalSeconds;
        }

        public static DateTime TimestampDateTime(long timestamp)
        {
            return Epoch.AddSeconds(timestamp).ToLocalTime();
        }

        /// <summary>
        /// "mm:ss", or "hh:mm:ss" from one hour up.
        /// </summary>
        public static string FormatSeconds(int seconds)
        {
            if (seconds < 0) seconds = 0;
            int h = seconds / 3600, m = seconds % 3600 / 60, s = seconds % 60;
            return h > 0 ? string.Format("{0:00}:{1:00}:{2:00}", h, m, s) : string.Format("{0:00}:{1:00}", m, s);
        }
    }
}
