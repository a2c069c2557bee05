// GENERATED SKELETON (game garage) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class CarPreviewController : UnityEngine.MonoBehaviour
{
    public virtual void InstantiateCar(string a0, int a1, bool a2) { }
    public virtual void SetFixedRotation(float a0) { }
    public bool ShowSelectedCar;
    public virtual void UpdateCar(string a0, int a1) { }
}
