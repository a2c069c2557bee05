/*
 * Economy analytics event. The helper packs six values in the same order as the keys.
 * SetDefaultData adds coin and diamond balances, rank, player id, level and a purchase flag to
 * every record.
 */
using System.Collections.Generic;
using UnityEngine;

public class InfocEconomy : InfocBase
{
    public static object[] GetEconomyInfocDatas(int currencytype, int currencynumber, string carname, int carskin, string purchaseitem, int actionreason)
    {
        // The order must match SetInfocKeys, because SetInfocDatas maps values to keys by index.
        object[] economyInfocDatas = new object[] {
                currencytype,
                currencynumber,
                carname,
                carskin,
                purchaseitem,
                actionreason
         };
        return economyInfocDatas;
    }

    protected override void SetTableName()
    {
        _androidTableName = "skidstorm_economy";
        _iosTableName = "skidstormios_economy";
    }

    protected override void SetInfocKeys()
    {
        _infocKeys = new List<string> { "currency_type", "currency_number", "car_name", "car_skin", "purchase_item", "action_reason" };
    }

    protected override void SetDefaultData()
    {
        base.SetDefaultData();
        _infocDatas["golden_balance"] = EconomyHelper.Coins;
        _infocDatas["diamond_balance"] = EconomyHelper.Diamonds;
        _infocDatas["player_rank"] = EconomyHelper.Rank;
        _infocDatas["player_id"] = MyPlayer.Me.ID;
        _infocDatas["player_level"] = EconomyHelper.Level;
        // This is 1 when EconomyHelper.isPurchases is true and 0 otherwise.
        _infocDatas["player_status"] = EconomyHelper.isPurchases==true?1:0;
    }
}
