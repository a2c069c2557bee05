// GENERATED SKELETON (U2 SDK (in-house)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace U2
{
    public static partial class Debugger
    {
        public static void Log(string message) { }
        public static void LogErrorFormat(string format, params object[] args) { }
        public static void LogFormatColor(string color, string format, params object[] args) { }
    }
}

