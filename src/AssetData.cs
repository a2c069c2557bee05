// Base of the data table assets: a list of rows, each converted from a parsed JSON row.
using System.Collections.Generic;
using UnityEngine;

public class AssetData<T> : ScriptableObject
{
    public List<T> dataList = new List<T>();

    protected virtual object ConvertData(object go)
    {
        return go;
    }
}
