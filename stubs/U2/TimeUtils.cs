// GENERATED SKELETON (U2 SDK (in-house)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace U2
{
    public static partial class TimeUtils
    {
        public static System.TimeSpan GetTimeSpan(long a0) { return default; }
        public static long GetTimeStamp() { return default; }
        public static dynamic GetUtcTime(long a0) { return default; }
        public static long GetUtcTimeStamp(System.DateTime a0) { return default; }
        public static long GetUtcTimeStamp() { return default; }
    }
}

