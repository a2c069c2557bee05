// GENERATED SKELETON (game UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class ContentAnimation : UnityEngine.MonoBehaviour
{
    public virtual void AnimateIn(dynamic a0) { }
    public virtual void AnimateOut(dynamic a0) { }
}
