// GENERATED SKELETON (UnityEngine.AnimationModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class Animator : UnityEngine.Behaviour
    {
        public virtual UnityEngine.AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return default; }
        public virtual void Play(string stateName, int layer, float normalizedTime) { }
        public virtual void Play(string stateName) { }
        public virtual void ResetTrigger(string name) { }
        public virtual void SetInteger(string name, int value) { }
        public float speed { get; set; }
        public virtual void Stop() { }
        public UnityEngine.AnimatorUpdateMode updateMode { get; set; }
    }
}

