/*
 * Central access point for static game data. It exposes serialized asset lists for items,
 * resources, matching times and tutorials. It also builds four id-keyed tables (special offers,
 * chests, part pools and parts) from JSON held by CloudPlayerPrefs. The tables are rebuilt each
 * time CloudPlayerPrefs raises OnLoaded, so lookups made earlier see empty dictionaries and return
 * null or empty results. ChestInfo and PartsPoolInfo come back here through Instance for pool and
 * part lookups. A few flags are read and written through SystemSafety.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalDataManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later instances leave it alone but still subscribe to
    /// OnLoaded and fill their own dictionaries.
    /// </summary>
    static LocalDataManager _instance = null;

    const string Key_Sync_Offline = "Key_Sync_Offline";

    public ItemDataList itemDataList;
    public ResourceDataList resourceDataList;
    public MatchingTimeDataList matchingTimeDataList;
    public TutorialDataList tutorialDataList;

    const string Key_Level_PreValid = "Key_Level_PreValid"; // 最后验证过的等级
    /// <summary>
    /// The tables start as empty dictionaries, so lookups before the first load return null instead
    /// of throwing on a null reference.
    /// </summary>
    Dictionary<int, SpecialOfferInfo> _specialOfferInfos = new Dictionary<int, SpecialOfferInfo>();
    Dictionary<int, ChestInfo>        _chestInfos = new Dictionary<int, ChestInfo>();
    Dictionary<int, PartsPoolInfo>    _partsPoolInfos = new Dictionary<int, PartsPoolInfo>();
    Dictionary<int, PartsInfo>         _partsInfos = new Dictionary<int, PartsInfo>();
    Dictionary<ZalreTra.FriendType, List<ZalreTra.BasePlayer>> _friendInfos =
        new Dictionary<ZalreTra.FriendType, List<ZalreTra.BasePlayer>>();
    public static LocalDataManager Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        if (null == _instance)
        {
            _instance = this;
        }

        // An OnLoaded raised before this Awake is not received, and the tables stay empty until
        // the next one.
        CloudPlayerPrefs.OnLoaded += OnLoaded;
    }

    void OnDestroy()
    {
        // Unsubscribing keeps the static event from calling into a destroyed component.
        CloudPlayerPrefs.OnLoaded -= OnLoaded;
    }

    /// <summary>
    /// Each Init replaces its table with a new dictionary from CloudPlayerPrefs.SharedInstance, so
    /// a later load drops rows no longer present in the JSON.
    /// </summary>
    void OnLoaded(CloudPlayerPrefs prefs)
    {
        InitSpecialOfferInfo();
        InitChestInfo();
        InitPartsPoolInfo();
        InitPartsInfo();
    }

    public bool GetSyncedOffline()
    {
        return SystemSafety.GetValue<bool>(Key_Sync_Offline, false);
    }

    public void SetSyncedOffline(bool b)
    {
        SystemSafety.SetValue<bool>(Key_Sync_Offline, b);
    }

    /// <summary>
    /// Returns null for a null or empty name or a missing TextAsset. Otherwise it splits the text
    /// on carriage returns only.
    /// </summary>
    public string[] GetLocalTxt(string file)
    {
        if (string.IsNullOrEmpty(file))
        {
            return null;
        }
        TextAsset ta = Resources.Load(file, typeof(TextAsset)) as TextAsset;
        if (ta == null)
        {
            return null;
        }

        string[] lines = ta.text.Split('\r');
        return lines;
    }

    /// <summary>
    /// Last validated level, read as 0 when nothing has been stored.
    /// </summary>
    public int PreValidLevel
    {
        get
        {
            return SystemSafety.GetValue<int>(Key_Level_PreValid, 0);
        }
        set
        {
            SystemSafety.SetValue<int>(Key_Level_PreValid, value);
        }
    }

    #region Special_Offer
    void InitSpecialOfferInfo()
    {
        SimpleJson.JsonObject jsonData = CloudPlayerPrefs.SharedInstance.GetJson(ActivityUtils.Key_Table_Share_SpecialOffer);
        _specialOfferInfos = new Dictionary<int, SpecialOfferInfo>();
        foreach (string key in jsonData.Keys)
        {
            SpecialOfferInfo specialOfferInfo = null;
            // Each JSON key must be an integer string, since Convert.ToInt32 throws otherwise. The
            // existence check uses that key, but insertion uses the parsed id field, so key and id
            // are expected to match; a repeated id makes Add throw. Values that are not JSON
            // objects are skipped.
            if (false == _specialOfferInfos.TryGetValue(Convert.ToInt32(key), out specialOfferInfo))
            {
                SimpleJson.JsonObject jsonInfo = jsonData.GetJson(key);
                if (null != jsonInfo)
                {
                    specialOfferInfo = new SpecialOfferInfo();
                    specialOfferInfo.Parse(jsonInfo);
                    _specialOfferInfos.Add(specialOfferInfo.id, specialOfferInfo);
                }
            }
        }
    }

    #endregion

    #region Chest
    void InitChestInfo()
    {
        SimpleJson.JsonObject jsonData = CloudPlayerPrefs.SharedInstance.GetJson(ActivityUtils.Key_Table_Share_Chest);
        _chestInfos = new Dictionary<int, ChestInfo>();
        foreach (string key in jsonData.Keys)
        {
            ChestInfo chestInfo = null;
            // Same rules as the special offer table: numeric keys, non-object values skipped, rows
            // inserted by their parsed id.
            if (false == _chestInfos.TryGetValue(Convert.ToInt32(key), out chestInfo))
            {
                SimpleJson.JsonObject jsonInfo = jsonData.GetJson(key);
                if (null != jsonInfo)
                {
                    chestInfo = new ChestInfo();
                    chestInfo.Parse(jsonInfo);
                    _chestInfos.Add(chestInfo.id, chestInfo);
                }
            }
        }
    }

    #endregion

    #region PartsPool
    void InitPartsPoolInfo()
    {
        SimpleJson.JsonObject jsonData = CloudPlayerPrefs.SharedInstance.GetJson(ActivityUtils.Key_Table_Share_PartsPool);
        _partsPoolInfos = new Dictionary<int, PartsPoolInfo>();
        foreach (string key in jsonData.Keys)
        {
            PartsPoolInfo partsPoolInfo = null;
            // Parsing a pool also computes its weight intervals; see PartsPoolInfo.Parse.
            if (false == _partsPoolInfos.TryGetValue(Convert.ToInt32(key), out partsPoolInfo))
            {
                SimpleJson.JsonObject jsonInfo = jsonData.GetJson(key);
                if (null != jsonInfo)
                {
                    partsPoolInfo = new PartsPoolInfo();
                    partsPoolInfo.Parse(jsonInfo);
                    _partsPoolInfos.Add(partsPoolInfo.id, partsPoolInfo);
                }
            }
        }
    }
    #endregion

    #region Parts
    void InitPartsInfo()
    {
        SimpleJson.JsonObject jsonData = CloudPlayerPrefs.SharedInstance.GetJson(ActivityUtils.Key_Table_Share_Parts);
        _partsInfos = new Dictionary<int, PartsInfo>();
        foreach (string key in jsonData.Keys)
        {
            PartsInfo partsInfo = null;
            if (false == _partsInfos.TryGetValue(Convert.ToInt32(key), out partsInfo))
            {
                SimpleJson.JsonObject jsonInfo = jsonData.GetJson(key);
                if (null != jsonInfo)
                {
                    partsInfo = new PartsInfo();
                    partsInfo.Parse(jsonInfo);
                    _partsInfos.Add(partsInfo.id, partsInfo);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Logs an error and returns null only when the itemDataList field was not assigned; otherwise
    /// the lookup is left entirely to itemDataList.
    /// </summary>
    public ItemData GetItemDataById(int id)
    {
        if (null != itemDataList)
        {
            return itemDataList.GetItemDataById(id);
        }
        Debug.LogError("itemDataList data is empty.");
        return null;
    }

    public ResourceData GetResourceDataById(int id)
    {
        if(null != resourceDataList)
        {
            return resourceDataList.GetResourceById(id);
        }
        Debug.LogError("resourceDataList data is empty.");
        return null;
    }

    #region Special_Offer
    /// <summary>
    /// True only when the table has at least one offer and every offer id appears in buyRecords; an
    /// empty table gives false. Example: offers 1 and 2 with records [1, 2, 5] give true, and with
    /// [1] give false. buyRecords must not be null once the table has rows.
    /// </summary>
    public bool IsAllSpecialOfferFinished(List<int> buyRecords)
    {
        if(null == _specialOfferInfos)
        {
            return false;
        }
        if(_specialOfferInfos.Count <= 0)
        {
            return false;
        }

        foreach (KeyValuePair<int, SpecialOfferInfo> pair in _specialOfferInfos)
        {
            if(false == buyRecords.Contains(pair.Key))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Null when the id is unknown or the table has not been loaded yet.
    /// </summary>
    public SpecialOfferInfo GetSpecialOfferInfoById(int id)
    {
        SpecialOfferInfo specialOfferInfo = null;
        if(null != _specialOfferInfos)
        {
            _specialOfferInfos.TryGetValue(id, out specialOfferInfo);
        }
        return specialOfferInfo;
    }

    /// <summary>
    /// 根据奖杯判定具体SpecialOffer配置
    /// </summary>
    /// <param name="cup"></param>
    /// <returns></returns>
    public SpecialOfferInfo GetSpecialOfferInfoByCup(int cup)
    {
        // Returns the first offer, in dictionary enumeration order, whose inclusive cup range
        // contains cup, so overlapping ranges make the result depend on that order. Returns null
        // if no range matches.
        foreach (KeyValuePair<int, SpecialOfferInfo> pair in _specialOfferInfos)
        {
            if(pair.Value.IsInCupRange(cup))
            {
                return pair.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// 根据奖杯判定SpecialOfferId
    /// </summary>
    /// <param name="cup"></param>
    /// <returns></returns>
    public int GetSpecialOffIdByCup(int cup)
    {
        // -1 means no offer covers this cup count.
        SpecialOfferInfo specialOfferInfo = GetSpecialOfferInfoByCup(cup);
        if(null != specialOfferInfo)
        {
            return specialOfferInfo.id;
        }
        return -1;
    }

    /// <summary>
    /// 根据产品ID查找配置
    /// </summary>
    /// <param name="productId"></param>
    /// <returns></returns>
    public SpecialOfferInfo GetSpecialOfferInfoByProductId(string productId)
    {
        // A linear scan using ordinal string equality; the first matching offer wins, and null
        // means no offer uses that product id.
        foreach (KeyValuePair<int, SpecialOfferInfo> pair in _specialOfferInfos)
        {
            if(pair.Value.productId == productId)
            {
                return pair.Value;
            }
        }

        return null;
    }

    public SpecialOfferInfo GetSpecialOfferInfoByArenaLevel(int arenaLevel)
    {
        foreach (KeyValuePair<int, SpecialOfferInfo> pair in _specialOfferInfos)
        {
            if(pair.Value.arenaLevel == arenaLevel)
            {
                return pair.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Includes offers whose level equals arenaLevel as well as lower ones, and returns an empty
    /// list rather than null when none qualify.
    /// </summary>
    public List<SpecialOfferInfo> GetSpecialOfferInfosByLessThanArenaLevel(int arenaLevel)
    {
        List<SpecialOfferInfo> list = new List<SpecialOfferInfo>();
        foreach (KeyValuePair<int, SpecialOfferInfo> pair in _specialOfferInfos)
        {
            if (pair.Value.arenaLevel <= arenaLevel)
            {
                list.Add(pair.Value);
            }
        }

        return list;
    }
    #endregion

    #region Chest
    public ChestInfo GetChestInfoById(int id)
    {
        ChestInfo chestInfo = null;
        if (null != _chestInfos)
        {
            _chestInfos.TryGetValue(id, out chestInfo);
        }
        return chestInfo;
    }
    #endregion

    #region PartsPool
    /// <summary>
    /// Called by ChestInfo for each of its three pools; null here makes ChestInfo log the id and
    /// skip that pool.
    /// </summary>
    public PartsPoolInfo GetPartsPoolInfoById(int id)
    {
        PartsPoolInfo partsPoolInfo = null;
        if (null != _partsPoolInfos)
        {
            _partsPoolInfos.TryGetValue(id, out partsPoolInfo);
        }
        return partsPoolInfo;
    }
    #endregion

    #region Parts
    /// <summary>
    /// Called by PartsPoolInfo for every drawn id; null makes that draw retry.
    /// </summary>
    public PartsInfo GetPartsInfoById(int id)
    {
        PartsInfo partsInfo = null;
        if (null != _partsInfos)
        {
            _partsInfos.TryGetValue(id, out partsInfo);
        }
        return partsInfo;
    }
    #endregion
}
