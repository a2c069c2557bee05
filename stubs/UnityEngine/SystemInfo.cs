// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public sealed partial class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; }
        public static int processorCount { get; set; }
    }
}

