// The item table (a data asset made from JSON rows).
using System.Collections;
using UnityEngine;

public class ItemDataList : AssetData<ItemData>
{
    /// <summary>
    /// Searches dataList in order for the first row with this id; when none matches, an error is
    /// logged and null is returned, so callers must check the result.
    /// </summary>
    public ItemData GetItemDataById(int id)
    {
        ItemData data = dataList.Find(d => d.id == id);
        if (data == null)
        {
            Debug.LogError("can't find ItemData by id " + id);
        }
        return data;
    }

    protected override object ConvertData(object go)
    {
        // Every field is read with a direct cast, so a row whose value has another type throws
        // instead of taking a default.
        Hashtable obj = go as Hashtable;
        return new ItemData
        {
            id = (int)obj["id"],
            nameId1 = (string)obj["nameId1"],
            nameId2 = (string)obj["nameId2"],
            nameId3 = (string)obj["nameId3"],
            resourceId = (int)obj["resourceId"],
            value1 = (string)obj["value1"],
            value2 = (string)obj["value2"]
        };
    }
}
