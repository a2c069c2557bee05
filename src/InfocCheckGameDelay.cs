/*
 * Collects game-server delay stats in static fields shared by every instance. SetDefaultData
 * copies these fields straight into the record and replaces the base defaults rather than
 * extending them. isNeedUpLoad is true only in a racing-league race, while _isHasUpload is false
 * and a server IP is set, and resetData clears everything for the next game.
 */
using System.Collections.Generic;
using UnityEngine;


public class InfocCheckGameDelay : InfocBase
{
    public static int _allOkDelayTime = 0;
    public static int _pingForDelayTime = 0;
    public static int _reconnectNum = 0;
    public static int _gameState = 0;
    public static bool _isHasUpload = false;
    public static string _gameServerIP = string.Empty;

    public InfocCheckGameDelay()
        : base()
    {
    }

    public static void resetData()
    {
        _allOkDelayTime = 0;
        _pingForDelayTime = 0;
        _reconnectNum = 0;
        _gameState = 0;
        _gameServerIP = string.Empty;
        _isHasUpload = false;
    }

    public static bool isNeedUpLoad()
    {
        // The checks run in this order, so a missing GameManager returns false before Settings is
        // read.
        if (GameManager.Instance == null)
        {
            return false;
        }
        if (GameManager.Instance.Settings.raceType != GameManager.RaceType.RACINGLEAGUE)
        {
            return false;
        }

        if (_isHasUpload)
        {
            return false;
        }

        if (_gameServerIP == string.Empty)
        {
            return false;
        }
        return true;
    }


    protected override void SetTableName()
    {
        _androidTableName = "skidstorm_checkgamedelay";
        _iosTableName = "skidstormios_checkgamedelay";
    }

    protected override void SetDefaultData()
    {
        // The base defaults are not called, so keys are not zeroed first, and a record built from
        // an empty array simply captures the statics.
        _infocDatas["uptime"] = Utils.Timestamp();
        _infocDatas["network"] = InfocNativeUtil.Instance.GetNetworkType();
        _infocDatas["gameserver_ip"] = _gameServerIP;
        _infocDatas["allok_delaytime"] = _allOkDelayTime;
        _infocDatas["ping"] = _pingForDelayTime;
        _infocDatas["reconnect_num"] = _reconnectNum;
        _infocDatas["game_state"] = _gameState;
    }

    protected override void SetInfocKeys()
    {
        _infocKeys = new List<string> { "gameserver_ip", "allok_delaytime", "ping", "reconnect_num", "game_state"};
    }
}
