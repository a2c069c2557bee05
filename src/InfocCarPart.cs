/*
 * Analytics event for car-part resources. The static helper packs four values in the key order
 * resource_name, non_repeat, car_name, resource_reason. SetDefaultData adds player wins, play
 * time, rank, id and level to every record.
 */
using System.Collections.Generic;
using UnityEngine;

public class InfocCarPart : InfocBase
{
    public static int resource_name = 0;
    public static int non_repeat = 0;
    public static string car_name = "";
    public static int resource_reason = 0;
    public static object[] GetCarPartsInfocDatas(int resource_name, int non_repeat, string car_name, int resource_reason)
    {
        // The parameters share names with the static fields and hide them here, so the array holds
        // the arguments.
        object[] carPartsInfocDatas = new object[] {
                resource_name,
                non_repeat,
                car_name,
                resource_reason
         };
        return carPartsInfocDatas;
    }

    protected override void SetTableName()
    {
        _androidTableName = "skidstorm_resource";
        _iosTableName = "skidstormios_resource";
    }

    protected override void SetInfocKeys()
    {
        _infocKeys = new List<string> { "resource_name", "non_repeat", "car_name", "resource_reason" };
    }

    protected override void SetDefaultData()
    {
        base.SetDefaultData();
        // These keys are not in _infocKeys, so SetInfocDatas never overwrites them and they come
        // only from this override.
        _infocDatas["victory_number"] = Singleton<NetCacheDataManager>.Instance.playerInfo._wins;
        _infocDatas["total_time"] = Profile.GetProfile().profile.GetInt("timePlayed", 0);
        _infocDatas["Player_rank"] = PlayerHelper.GetRank;
        _infocDatas["player_id"] = MyPlayer.Me.ID;
        _infocDatas["player_level"] = EconomyHelper.Level;
    }
}
