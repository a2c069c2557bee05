// GENERATED SKELETON (game data) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class ItemDataList : UnityEngine.ScriptableObject
{
    public virtual ItemData GetItemDataById(int a0) { return default; }
}
