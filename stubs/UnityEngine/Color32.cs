// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial struct Color32
    {
        public static implicit operator UnityEngine.Color32(UnityEngine.Color v) { return default; }
    }
}

