/*
 * Builds the value arrays for the activity event table. Each helper fills the five slots in the
 * key order set by SetInfocKeys, puts its own values in its slots and zero in the others, and the
 * array is then passed to SetInfocDatas.
 */
using System.Collections.Generic;
using UnityEngine;

public class InfocActivity : InfocBase
{
    public const int CommonNone = 0;
    public const byte EntranceAction_None = 0;
    //展示
    public const byte EntranceAction_Show = 1;
    //点击
    public const byte EntranceAction_Click = 2;

    protected override void SetTableName()
    {
        _androidTableName = "skidstorm_activity";
        _iosTableName = "skidstormios_activity";
    }

    protected override void SetInfocKeys()
    {
        _infocKeys = new List<string>() { "event_id", "entrance", "entrance_action", "activity_page_action", "activity_status"};
    }

    /// <summary>
    /// Example: GetEntranceInfocDatas(7, 3, EntranceAction_Click) gives {7, 3, 2, 0, 0}, so
    /// event_id=7, entrance=3 and entrance_action=2, with page action and status both 0.
    /// </summary>
    public static object[] GetEntranceInfocDatas(int activityId, int entrance, byte entranceAction)
    {
        return new object[] { activityId, entrance, entranceAction, CommonNone, CommonNone };
    }

    public static object[] GetPageActionInfocDatas(int activityId, int pageAction)
    {
        return new object[] { activityId, CommonNone, EntranceAction_None, pageAction, CommonNone };
    }

    public static object[] GetStatusInfocDatas(int activityId, int activityStatus)
    {
        return new object[] { activityId, CommonNone, EntranceAction_None, CommonNone, activityStatus };
    }
}
