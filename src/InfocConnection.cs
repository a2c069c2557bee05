/*
 * Declares the connection analytics table and its two positional keys, stage and
 * connection_status, on top of InfocBase's default fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class InfocConnection : InfocBase
{
    protected override void SetTableName()
    {
        _androidTableName = "skidstorm_connection";
        _iosTableName = "skidstormios_connection";
    }

    protected override void SetInfocKeys()
    {
        _infocKeys = new List<string> { "stage", "connection_status" };
    }
}
