// GENERATED SKELETON (U2 SDK (in-house)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace U2
{
    public static partial class Utils
    {
        public static void SetAllChildrenLayer(UnityEngine.GameObject a0, string a1) { }
    }
}

