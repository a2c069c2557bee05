// One row of the item table: display names, icon resource and the values (e.g. car and skin) the item stands for.
using System.Collections.Generic;

[System.Serializable]
public class ItemData
{
    public int id;
    public string nameId1;
    public string nameId2;
    public string nameId3;
    public int resourceId;
    public string value1;
    public string value2;

    public ResourceData ResourceData
    {
        get { return LocalDataManager.Instance.GetResourceDataById(resourceId); }
    }

    // True when every given value matches the item's values in order (value1, then value2).
    public bool IsEqualsItemValue(List<string> values)
    {
        if (values == null || values.Count == 0)
        {
            return false;
        }
        string[] own = { value1, value2 };
        for (int i = 0; i < values.Count; i++)
        {
            if (i >= own.Length || own[i] != values[i])
            {
                return false;
            }
        }
        return true;
    }
}
