// GENERATED SKELETON (game framework: ScriptableObject data table base (dataList)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class AssetData<T> : UnityEngine.ScriptableObject
{
    protected virtual object ConvertData(object go) { return default; }
    public List<T> dataList;
}
