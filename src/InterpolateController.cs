// GENERATED SKELETON (game camera) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class InterpolateController : UnityEngine.MonoBehaviour
{
    public virtual void ResetPosition() { }
    public virtual void ResetRotation() { }
}
