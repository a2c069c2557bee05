// GENERATED SKELETON (UnityEngine.UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.EventSystems
{
    public partial class PointerEventData : UnityEngine.EventSystems.BaseEventData
    {
        public UnityEngine.Vector2 delta { get; set; }
        public UnityEngine.Vector2 position { get; set; }
        public UnityEngine.Vector2 pressPosition { get; set; }
        public bool useDragThreshold { get; set; }
    }
}

