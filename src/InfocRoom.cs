// Analytics table "room": entering multiplayer rooms (where, which mode).
using System.Collections.Generic;

public class InfocRoom : InfocBase
{

    protected override void SetTableName()
    {
        _androidTableName = "skidstorm_room";
        _iosTableName = "skidstormios_room";
    }

    protected override void SetInfocKeys()
    {
        _infocKeys = new List<string> { "room_action", "room_type" };
    }
}
