// GENERATED SKELETON (VallaNex action framework base class) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace VallaNex
{
    public partial class Action
    {
        public virtual void Activate() { }
        public virtual VallaNex.Action AddAction(VallaNex.Action a0) { return default; }
        public float m_duration;
        public VallaNex.Easing.EasingType m_easingType;
        public VallaNex.ActionQueue m_queue;
        public UnityEngine.GameObject m_target;
        public virtual void Reset() { }
        public virtual bool Tick(float a0) { return default; }
        public virtual void UpdateAction(float t) { }
    }
}

