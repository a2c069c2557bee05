// GENERATED SKELETON (UnityEngine.UIModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceCamera
    }
}

