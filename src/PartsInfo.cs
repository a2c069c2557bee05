/*
 * A part row naming the car and the part slot it belongs to, parsed from JSON. AddCarPart passes
 * those two values to NetCacheDataManager.
 */
using SimpleJson;
using UnityEngine;

public class PartsInfo
{
    public int id;
    public string carName;              //加到那辆车上
    public int carPartIndex;            //添加到那个零件上面
    public PartsInfo()
    {

    }

    public void Parse(SimpleJson.JsonObject jsonObject)
    {
        id = jsonObject.GetInt("id");
        carName = jsonObject.GetString("carName");
        carPartIndex = jsonObject.GetInt("carPartIndex");
    }

    public void AddCarPart()
    {
        Singleton<NetCacheDataManager>.Instance.addCarPart(carName, carPartIndex);
    }
}
