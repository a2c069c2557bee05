// GENERATED SKELETON (game UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class PriceController : UnityEngine.MonoBehaviour
{
    public virtual void UpdatePrice(dynamic a0, int a1) { }
}
