/*
 * Holds tire item records and a list that builds them from hashtable rows and finds them by id,
 * following the same AssetData pattern as the nitro list.
 */
using System.Collections;
using UnityEngine;
using System;


[Serializable]
[DataFromJson(typeof(CarTiresDataList), jsonPath = "Assets/DataTables/Json/CarTiresData.json", assetPath = "Assets/DataTables/Asset/CarTiresDataList.asset")]
public class CarTiresData
{
    public int id;
    public string name;
    public int quality;
    public int currencyType;
    public int itemPrice;
}

public class CarTiresDataList : AssetData<CarTiresData>
{
    public CarTiresDataList()
    {

    }

    public CarTiresData GetDataById(int id)
    {
        CarTiresData temp = dataList.Find((CarTiresData test) => { return test.id == id; });
        if (temp != null)
        {
            return temp;
        }
        Debug.LogError("can't find CarTiresData by id " + id);
        return null;
    }

    public int GetPriceById(int id)
    {
        // Returns 0 when no record matches, with no error log, unlike GetDataById.
        CarTiresData temp = dataList.Find((CarTiresData test) => { return test.id == id; });
        if (temp != null)
        {
            return temp.itemPrice;
        }

        return 0;
    }

    protected override System.Object ConvertData(System.Object go)
    {

        Hashtable data = (go as Hashtable);

        // Each cast unboxes a value read by key, so a missing key or a value that is not a boxed
        // int throws; the row's entryId feeds id.
        CarTiresData tempData = new CarTiresData()
        {
            id = (int)data["entryId"],
            quality = (int)data["quality"],
            currencyType = (int)data["currencyType"],
            itemPrice = (int)data["itemPrice"],
        };

        return tempData;
    }
}
