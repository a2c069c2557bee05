// GENERATED SKELETON (VallaNex UI transition (AnimateIn/AnimateOut) [ns guessed]) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace VallaNex
{
    public partial class BaseTransition : UnityEngine.MonoBehaviour
    {
        public virtual void AnimateIn(dynamic a0) { }
        public virtual void AnimateOut(Action a0) { }
    }
}

