// GENERATED SKELETON (game car) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class CarBaseSkin : UnityEngine.MonoBehaviour
{
    public virtual void SetSkin(CarSkinDef a0) { }
}
