// GENERATED SKELETON (UnityEngine.UIModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public sealed partial class CanvasGroup : UnityEngine.Behaviour
    {
        public float alpha { get; set; }
        public bool blocksRaycasts { get; set; }
    }
}

