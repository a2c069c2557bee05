// GENERATED SKELETON (UnityEngine.PhysicsModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class Physics
    {
        public static bool Linecast(UnityEngine.Vector3 start, UnityEngine.Vector3 end) { return default; }
    }
}

