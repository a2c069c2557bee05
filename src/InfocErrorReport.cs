using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Error report
/// </summary>
public class InfocErrorReport : InfocBase
{
    /// <summary>
    /// Infoc constructor
    /// </summary>
    public InfocErrorReport () : base()
    {
    }
    /// <summary>
    /// Set the Infoc table's names
    /// </summary>
    protected override void SetTableName()
    {
        // Android and iOS report tables differ only by the platform infix in the name.
        _androidTableName = "skidstorm_dataerror";
        _iosTableName = "skidstormios_dataerror";
    }
    /// <summary>
    /// Set the Infoc keys
    /// </summary>
    protected override void SetInfocKeys()
    {
        // Keys listed here name the fields of the error table; their order is the order the upload
        // arguments are expected in.
        _infocKeys = new List<string>
        {
            "error_key",
            "param1",
            "param2"
        };
    }
}
