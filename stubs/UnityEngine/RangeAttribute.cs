// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public sealed partial class RangeAttribute : UnityEngine.PropertyAttribute
    {
        public RangeAttribute(float a0, float a1) { }
        public RangeAttribute(int a0, int a1) { }
    }
}

