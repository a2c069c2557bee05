// GENERATED SKELETON (DOTween Pro (DG.Tweening.DOTweenAnimation)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace DG.Tweening
{
    public partial class DOTweenAnimation : UnityEngine.MonoBehaviour
    {
        public virtual void DOPlay() { }
        public virtual void DOPlayBackwards() { }
        public virtual void DOPlayForward() { }
        public virtual void DORestart(bool fromHere = false) { }
        public virtual void DORewind() { }
        public UnityEngine.Events.UnityEvent onStepComplete;
    }
}

