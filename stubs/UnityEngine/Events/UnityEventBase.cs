// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.Events
{
    public abstract partial class UnityEventBase
    {

    }
}

