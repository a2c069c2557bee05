// GENERATED SKELETON (UnityEngine.PhysicsModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class BoxCollider : UnityEngine.Collider
    {

    }
}

