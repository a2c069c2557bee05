// GENERATED SKELETON (UnityEngine.InputLegacyModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape,
        Joystick1Button0,
        Return,
        Space
    }
}

