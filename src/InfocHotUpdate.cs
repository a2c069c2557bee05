using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hot update
/// </summary>
public class InfocHotUpdate : InfocBase
{
    /// <summary>
    /// Infoc constructor
    /// </summary>
    public InfocHotUpdate () : base()
	{
    }

    /// <summary>
    /// Set the Infoc table's names
    /// </summary>
    protected override void SetTableName()
    {
        // Hot update rows go to a separate table per platform.
        _androidTableName = "skidstorm_hotupdate";
        _iosTableName = "skidstormios_hotupdate";
    }
    /// <summary>
    /// Set the Infoc keys
    /// </summary>
    protected override void SetInfocKeys()
    {
        // Key order fixes how upload arguments map to fields, so new keys must be appended, not
        // inserted.
        _infocKeys = new List<string>
        {
            "resource_unzip",
            "update_check",
            "update_download"
        };
    }
}
