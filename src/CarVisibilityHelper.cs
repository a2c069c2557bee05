// GENERATED SKELETON (game car) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class CarVisibilityHelper : UnityEngine.MonoBehaviour
{
    public virtual bool IsVisible() { return default; }
}
