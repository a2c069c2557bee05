// GENERATED SKELETON (UnityEngine.UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.UI
{
    public partial class ScrollRect : UnityEngine.EventSystems.UIBehaviour
    {
        public UnityEngine.RectTransform content { get; set; }
        public bool inertia { get; set; }
        public UnityEngine.UI.ScrollRect.MovementType movementType { get; set; }
        public UnityEngine.Vector2 velocity { get; set; }
        public float verticalNormalizedPosition { get; set; }
        public enum MovementType
        {
            Elastic,
            Unrestricted
        }
    }
}

