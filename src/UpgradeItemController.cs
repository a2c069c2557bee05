// GENERATED SKELETON (game UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class UpgradeItemController : UnityEngine.MonoBehaviour
{
    public dynamic priceController;
    public virtual void SetInfo(CarInfo a0, int a1, bool a2) { }
    public CarUpgradeManager.UpgradeType upgradeType;
}
