// GENERATED SKELETON (game garage) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class CarSelectorSwap : UnityEngine.MonoBehaviour
{
    public virtual GarageCar GetCurGarageCar() { return default; }
    public virtual CarInfo GetSelectedCar() { return default; }
    public virtual void OnNextButton() { }
    public virtual void OnPreviousButton() { }
    public virtual void SelectCar(int a0) { }
    public virtual void TrySelectCar() { }
    public virtual void UpdateCarMenu(int a0) { }
    public virtual void UpdateCurrent() { }
    public virtual void UpdateSkin() { }
    public virtual void UpdateSkin(CarSkinDef a0) { }
}
