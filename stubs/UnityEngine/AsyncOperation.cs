// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class AsyncOperation : UnityEngine.YieldInstruction
    {
        public bool isDone { get; set; }
        public float progress { get; set; }
    }
}

