// GENERATED SKELETON (UnityEngine.InputLegacyModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial struct Touch
    {
        public int fingerId { get; set; }
        public UnityEngine.TouchPhase phase { get; set; }
        public UnityEngine.Vector2 position { get; set; }
    }
}

