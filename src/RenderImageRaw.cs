// GENERATED SKELETON (game UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class RenderImageRaw : UnityEngine.MonoBehaviour
{
    public virtual void SetStaticRender() { }
}
