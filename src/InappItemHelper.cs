// GENERATED SKELETON (game UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class InappItemHelper : UnityEngine.MonoBehaviour
{
    public string itemId;
    public virtual void TryPurchase() { }
}
