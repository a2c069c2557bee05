// GENERATED SKELETON (UnityEngine.AudioModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public enum AudioDataLoadState
    {
        Loading
    }
}

