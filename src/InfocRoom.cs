// Analytics table "room": entering multiplayer rooms (where, which mode).
using System.Collections.Generic;

public class InfocRoom : InfocBase
{

    protected override void SetTableName()
    {
        _androidTableName = "room";
        _iosTableName = "ios_room";
    }

    protected override void SetInfocKeys()
    {
        _infocKeys = new List<string> { "room_action", "room_type" };
    }
}
