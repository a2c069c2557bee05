// GENERATED SKELETON (UnityEngine.AnimationModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public enum AnimatorUpdateMode
    {
        UnscaledTime
    }
}

