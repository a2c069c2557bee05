// GENERATED SKELETON (game UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class ButtonHelper : UnityEngine.MonoBehaviour
{
    public virtual void Animate(float a0) { }
    public dynamic inactiveState;
    public dynamic normalState;
    public virtual void SetTargetState(dynamic a0, float a1) { }
    public virtual void UpdateColors() { }
}
