/*
 * Describes part-drop reports: rows go to the economy tables with four caller-supplied keys, and
 * SetDefaultData adds the player's wins, play time, coins, diamonds, ID and level.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Parts Drop
/// </summary>
public class InfocPartsDrop : InfocBase
{
    /// <summary>
    /// Infoc constructor
    /// </summary>
    public InfocPartsDrop() : base()
    {
    }
    /// <summary>
    /// Set the Infoc table's names
    /// </summary>
    protected override void SetTableName()
    {
		_androidTableName = "skidstorm_economy";
		_iosTableName = "skidstormios_economy";
    }
    /// <summary>
    /// Set the Infoc keys
    /// </summary>
    protected override void SetInfocKeys()
    {
        _infocKeys = new List<string>
        {
            "part_name",
            "non_repeat",
            "car_name",
            "reason_resource"
        };
    }
    /// <summary>
    /// Base defaults are set first, then these six fields are read from the live profile and
    /// economy each time defaults are set.
    /// </summary>
    protected override void SetDefaultData()
    {
        base.SetDefaultData();
        _infocDatas["victory_number"] = PlayerHelper.Wins;
        _infocDatas["total_time"] = Profile.GetProfile().profile.GetInt("timePlayed", 0);
        _infocDatas["golden_number"] = EconomyHelper.Coins;
        _infocDatas["diamond_number"] = EconomyHelper.Diamonds;
        _infocDatas["player_id"] = MyPlayer.Me.ID;
        _infocDatas["player_level"] = EconomyHelper.Level;
    }
}
