// GENERATED SKELETON (game UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class AccountMenuItem : UnityEngine.MonoBehaviour
{
    public virtual void SetInfo(SimpleJson.JsonObject a0) { }
}
