// GENERATED SKELETON (UnityEngine.InputLegacyModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Canceled,
        Ended,
        Moved,
        Stationary
    }
}

