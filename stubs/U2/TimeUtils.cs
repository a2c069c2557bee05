// Stand-in for the maker's U2 framework: TimeUtils, Unix time stamps (ms for GetTimeStamp, seconds for the Utc ones).
using System;

namespace U2
{
    public static class TimeUtils
    {
        static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long GetTimeStamp()
        {
            return (long)(DateTime.UtcNow - Epoch).TotalMilliseconds;
        }

        public static long GetUtcTimeStamp()
        {
            return GetUtcTimeStamp(DateTime.UtcNow);
        }

        public static long GetUtcTimeStamp(DateTime time)
        {
            return (long)(time.ToUniversalTime() - Epoch).TotalSeconds;
        }

        public static DateTime GetUtcTime(long timeStamp)
        {
            return Epoch.AddSeconds(timeStamp);
        }

        // Time left from now until the given UTC stamp (negative once it has passed).
        public static TimeSpan GetTimeSpan(long timeStamp)
        {
            return GetUtcTime(timeStamp) - DateTime.UtcNow;
        }
    }
}
