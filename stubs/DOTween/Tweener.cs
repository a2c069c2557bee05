// GENERATED SKELETON (DOTween (DG.Tweening)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace DG.Tweening
{
    public abstract partial class Tweener : DG.Tweening.Tween
    {
        public virtual void SetId(string a0) { }
    }
}

