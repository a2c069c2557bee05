// GENERATED SKELETON (game car) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class CarShadow : UnityEngine.MonoBehaviour
{
    public virtual void SetAlpha(float a0) { }
}
