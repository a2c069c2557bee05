// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial struct Matrix4x4
    {
        public UnityEngine.Vector3 MultiplyPoint(UnityEngine.Vector3 point) { return default; }
        public UnityEngine.Vector3 MultiplyPoint3x4(UnityEngine.Vector3 point) { return default; }
    }
}

