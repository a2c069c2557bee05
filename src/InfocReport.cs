using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Single report
/// </summary>
public class InfocReport : InfocBase
{
    /// <summary>
    /// Infoc constructor
    /// </summary>
    public InfocReport () : base()
    {
    }

    /// <summary>
    /// Set the Infoc table's names
    /// </summary>
    protected override void SetTableName()
    {
        // General report rows share this table per platform.
        _androidTableName = "skidstorm_report";
        _iosTableName = "skidstormios_report";
    }
    /// <summary>
    /// Set the Infoc keys
    /// </summary>
    protected override void SetInfocKeys()
    {
        // Entrance, action and result take the code constants declared by activity classes such as
        // InfocPayActivity.
        _infocKeys = new List<string>
        {
            "entrance",
            "entrance_action",
            "result"
        };
    }
}
