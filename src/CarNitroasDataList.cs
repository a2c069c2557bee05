/*
 * Holds nitro item records and a list that builds them from hashtable rows and finds them by id.
 * The attribute links the record type to a JSON file and an asset path. ConvertData maps each row
 * into a record, and both lookups scan the inherited dataList in order.
 */
using System.Collections;
using UnityEngine;
using System;


[Serializable]
[DataFromJson(typeof(CarNitrosDataList), jsonPath = "Assets/DataTables/Json/CarNitrosData.json", assetPath = "Assets/DataTables/Asset/CarNitrosDataList.asset")]
public class CarNitrosData
{
    public int id;
    public string name;
    public int quality;
    public int currencyType;
    public int itemPrice;
}

public class CarNitrosDataList : AssetData<CarNitrosData>
{
    public CarNitrosDataList()
    {

    }

    public CarNitrosData GetDataById(int id)
    {
        // Find returns the first match, so with duplicate ids the earliest entry wins.
        CarNitrosData temp = dataList.Find((CarNitrosData test) => { return test.id == id; });
        if (temp != null)
        {
            return temp;
        }
        Debug.LogError("can't find CarNitrosData by id " + id);
        return null;
    }

    public int GetPriceById(int id)
    {
        CarNitrosData temp = dataList.Find((CarNitrosData test) => { return test.id == id; });
        if (temp != null)
        {
            return temp.itemPrice;
        }

        // A missing id yields 0 without logging, which callers cannot tell apart from a free item.
        return 0;
    }

    protected override System.Object ConvertData(System.Object go)
    {

        Hashtable data = (go as Hashtable);

        CarNitrosData tempData = new CarNitrosData()
        {
            id = (int)data["entryId"],
            quality = (int)data["quality"],
            currencyType = (int)data["currencyType"],
            itemPrice = (int)data["itemPrice"],
        };

        return tempData;
    }
}
