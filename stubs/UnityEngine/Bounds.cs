// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial struct Bounds
    {
        public UnityEngine.Vector3 extents { get; set; }
        public UnityEngine.Vector3 max { get; set; }
        public UnityEngine.Vector3 min { get; set; }
    }
}

