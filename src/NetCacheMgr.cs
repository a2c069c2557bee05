/*
 * Defines record types for a currency change event and a static helper that turns one into JSON.
 * GeneralData.ToValue builds entries from a flat argument list. SendToNetCache wraps such lists,
 * an event code and a timestamp in NetCacheInfo, serializes it with JsonUtility and logs it.
 * Nothing is sent or stored by this code.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public struct GeneralData
{
    public string type;	//資料型態
	public string val;	//資料數值
	public string ov;	//舊值
	public string nv;	//新值

    /// <summary>
    /// Takes the arguments in groups of four as type, val, ov and nv, so ("coin", 10, 5, 15) gives
    /// one entry holding those texts. A count that is not a multiple of four logs an error and
    /// returns an empty list, and a null argument throws on ToString.
    /// </summary>
    public static List<GeneralData> ToValue(params System.Object[] args)
    {

        List<GeneralData> itemList = new List<GeneralData>();
        System.Collections.Hashtable hashTable = new System.Collections.Hashtable(args.Length / 2);
        if (args.Length % 4 != 0)
        {
            Debug.LogError("GeneralData Error: Hash requires an even number of arguments!");
            return itemList;
        }
        else
        {
            for (int i = 0; i < args.Length - 1; i += 4)
            {
                GeneralData info = new GeneralData();
                info.type = args[i].ToString();
                info.val = args[i + 1].ToString();
                info.ov = args[i + 2].ToString();
                info.nv = args[i + 3].ToString();

                itemList.Add(info);
            }
        }
        return itemList;
    }
}

public class NetCacheMgr : MonoBehaviour
{

    /// <summary>
    /// 缓存数据
    /// </summary>
    /// <param name="eventCode">eventCode 執行事件原始代碼標記</param>
    /// <param name="Currency">List<GeneralData> 貨幣型態</param>
    /// <param name="oldValue">資料舊值</param>
    /// <param name="newValue">List<GeneralData> 執行事件後的資料新值</param>
    public static bool SendToNetCache(string eventCode, List<GeneralData> Currency, string oldValue, List<GeneralData> newValue)
    {
        // A null or empty event code gives false; any other code returns true after logging.
        if (string.IsNullOrEmpty(eventCode))	
        {
            U2.Debugger.LogErrorFormat("the eventCode {0} is Invalid", new object[] { eventCode });
            return false;
        }	
		
		NetCacheInfo cacheInfo = new NetCacheInfo();
		cacheInfo.eventId = eventCode;
		cacheInfo.eventTime = U2.TimeUtils.GetTimeStamp();
		cacheInfo.cost = Currency;
		cacheInfo.oldv = oldValue;
		cacheInfo.newv = newValue;

        string str = JsonUtility.ToJson(cacheInfo);
		U2.Debugger.LogFormatColor("#00FF99", "缓存数据:\n{0}", new object[] { str });
        return true;
    }

    public static void NetCacheCallBack(bool success, string content)
    {
        // Success needs no action; failure only logs a message.
        if (success)
        {
        }
        else
        {
            U2.Debugger.Log("失败 要做重新登陆处理");
        }
    }
    #region CLASS

    /// <summary>
    /// Serializable so that JsonUtility writes its fields, including the nested GeneralData lists.
    /// </summary>
    [System.Serializable]
    public struct NetCacheInfo
    {
        public string eventId;
        public long eventTime;
        public string oldv;
        public List<GeneralData> cost;
        public List<GeneralData> newv;
    }

    public enum CurrencyType
    {
        /// <summary>
        /// Later members take the next values: Gold 1, Diamond 2, GAndD 3.
        /// </summary>
        None = 0,
        Gold,
        Diamond,
        GAndD
    }

    #endregion
}
