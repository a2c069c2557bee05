/*
 * Holds the single in-memory player record (playerInfo and its economy) and moves it to and from
 * the archive kept through SystemSafety under "playerarchiving". readJson fills playerInfo from
 * that archive, seeding it from a bundled default when it is empty. It then tidies the career
 * chests and returns the parsed root. The getters and setters read or change the economy in place,
 * and writeJson saves the whole record through getCacheJson. Only SetUserConfigData and
 * unlockCarByName save by themselves, so callers of the other setters must call writeJson
 * afterwards.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SimpleJson;

public class NetCacheDataManager : Singleton<NetCacheDataManager>
{
    /// <summary>
    /// Loaded from the archive's "clearData" flag, and written back under that same key by
    /// getCacheJson.
    /// </summary>
    public bool _classData = false;
    /// <summary>
    /// Round-trips the archive header "status" field; readJson replaces it with an empty string
    /// when the key is absent.
    /// </summary>
    public string _status = "ok";
    public string _token = string.Empty;
    //当前调用serverdata的个数, 数字和list个数要相等才对
    public bool _bIsDataDirty;
    /// <summary>
    /// Incremented in readJson right after the tag is appended to readInfo, so both grow only for
    /// tags that pass the gate.
    /// </summary>
    int _callReadCount = 0;
    public List<string> readInfo = new List<string>();
    public List<string> writeInfo = new List<string>();

    /// <summary>
    /// readJson refills this through initWithJsonObject, and the getters hand out references into
    /// it. Changes made through them therefore alter the state that writeJson later saves.
    /// </summary>
    public player playerInfo = new player();

    /// <summary>
    /// With no network the dirty flag stays set, so a later call still uploads. With network it is
    /// cleared whether or not an upload happened. bMustUpLoad forces an upload even when nothing is
    /// dirty.
    /// </summary>
    public void syncCacheDataToServer(bool bMustUpLoad = false)
    {
        if (U2NetStatus.IsNetAvailable)
        {
            if (_bIsDataDirty || bMustUpLoad)
            {
                Backend.Instance.SyncAccountData(null);
            }

            _bIsDataDirty = false;
        }
    }

    /// <summary>
    /// A player counts as new only when every progress signal is zero: profile rank, total
    /// experience, the first training tutorial, economy totalXP and each career level. The first
    /// positive value returns false.
    /// </summary>
    public bool isNewPlayer()
    {
        if (Profile.GetProfile().root.GetInt("rank", 0) > 0)
        {
            return false;
        }

        if (ExperienceManager.Instance.GetExperienceLevel().totalExperience > 0)
        {
            return false;
        }

        if (MenuTutorialController.Instance.IsFinishFirstTrain == true)
        {
            return false;
        }

        economy econ = getEconomy();
        Dictionary<string, object> xpInfo = econ.xp;
        // Parsed from the stored value's text, so a non-numeric totalXP throws instead of counting
        // as zero.
        if (xpInfo.ContainsKey("totalXP") && int.Parse(xpInfo["totalXP"].ToString()) > 0)
        {
            return false;
        }

        for (int i = 0; i < econ.careerLevelInfo.Count; i++)
        {
            if (econ.careerLevelInfo[i] > 0)
                return false;
        }

        return true;
    }

    public bool IsUserConfigContainsKey(string key)
    {
        return playerInfo._economy.userConfigureJson.ContainsKey(key);
    }

    /// <summary>
    /// Adds the key or overwrites it, then saves the whole record at once, unlike most setters
    /// here.
    /// </summary>
    public void SetUserConfigData(string key, System.Object value)
    {
        if (!playerInfo._economy.userConfigureJson.ContainsKey(key))
        {
            playerInfo._economy.userConfigureJson.Add(key, value);
        }
        else
        {
            playerInfo._economy.userConfigureJson[key] = value;
        }
        writeJson();
    }

    public System.Object GetUserConfigData(string key)
    {
        if (playerInfo._economy.userConfigureJson.ContainsKey(key))
        {
            return playerInfo._economy.userConfigureJson[key];
        }
        return null;
    }

    public bool IsCanAcceptApplication()
    {
        if (IsUserConfigContainsKey(SocialUtils.Key_Accept_Application))
        {
            // The stored value must be a boxed bool or this cast throws; a missing key means
            // false.
            return (bool)GetUserConfigData(SocialUtils.Key_Accept_Application);
        }
        return false;
    }

    public bool isNeedWrite()
    {
        return true;
    }

    public string getDevice()
    {
        return playerInfo._device;
    }

    public economy getEconomy()
    {
        return playerInfo._economy;
    }

    public int getRank()
    {
        return playerInfo._rank;
    }

    public int getLegendaryTrophie()
    {
        return playerInfo._legendaryTrophies;
    }

    public void setRank(int nRank)
    {
        // Keeps the economy copy of the rank equal to the player-level copy that getRank reads.
        playerInfo._economy.rank = nRank;
        playerInfo._rank = nRank;
    }

    public void setLegendaryTrophie(int nRank)
    {
        playerInfo._legendaryTrophies = nRank;
    }

    public Dictionary<string, object> getXPInfo()
    {
        return playerInfo._economy.xp;
    }

    public int getLevel()
    {
        Dictionary<string, object> xpInfo = getXPInfo();
        // Returns -1 when there is no "level" entry; otherwise the value is parsed from its text,
        // so a stored 7 or "7" both give 7.
        if (xpInfo.ContainsKey("level"))
        {
            return int.Parse(xpInfo["level"].ToString());
        }
        return -1;
    }

    public void unlockCarByName(string name)
    {
        // readJson reloads only for "netcheckcommand init" and "newlogin". With this tag it
        // returns null, and the current in-memory record is edited.
        Singleton<NetCacheDataManager>.Instance.readJson("unlockCarByName");
        economy econ = getEconomy();
        Dictionary<string, carinfo> carsDic = econ.cars;

        foreach (var item in carsDic)
        {
            // The key must match exactly. An unknown name changes no car, but the method still
            // saves and calls Refresh.
            if (item.Key == name)
            {
                item.Value.unlockAllPart();
                break;
            }
        }

        // Saves first, so Backend.Refresh runs after the updated record is stored.
        Singleton<NetCacheDataManager>.Instance.writeJson(false, "unlockCarByName");
        Backend.Instance.Refresh(null);
    }

    public void unlockPart(string carName, int nPartIndex)
    {
        economy econ = getEconomy();
        Dictionary<string, carinfo> carsDic = econ.cars;
        carinfo findCar = null;
        if (carsDic.ContainsKey(carName))
        {
            findCar = carsDic[carName];
        }

        // An unknown car returns silently; the part index is passed on without a range check.
        if (findCar == null)
            return;

        findCar.unlockPart(nPartIndex);
    }

    public bool isPartUnlock(string carName, int nPartIndex)
    {
        economy econ = getEconomy();
        Dictionary<string, carinfo> carsDic = econ.cars;
        carinfo findCar = null;
        if (carsDic.ContainsKey(carName))
        {
            findCar = carsDic[carName];
        }

        // An unknown car gives false rather than throwing.
        if (findCar == null)
            return false;

        return findCar.hasPart(nPartIndex);
    }

    public carinfo getCarInfoByName(string name)
    {
        // A known name returns the stored carinfo itself, so edits to it change the economy. An
        // unknown name returns a freshly initialised carinfo that is not added to cars, so edits
        // to it are lost.
        carinfo retInfo = new carinfo();
        //找到经济系统
        if (playerInfo._economy.cars.ContainsKey(name))
        {
            return playerInfo._economy.cars[name];
        }
        retInfo.init();

        return retInfo;
    }

    public Dictionary<string, carinfo> getCarInfoDic()
    {
        //找到经济系统
        return playerInfo._economy.cars;
    }

    public int getCoins()
    {
        return playerInfo._economy.coins;
    }

    public void setCoins(int nCoins)
    {
        playerInfo._economy.coins = nCoins;
    }

    public int getDiamond()
    {
        return playerInfo._economy.diamond;
    }

    public bool isPurchases()
    {
        // True once purchases has any entry.
        return playerInfo._economy.purchases.Count > 0 ? true : false;
    }
    public void setDiamond(int nDiamond)
    {
        playerInfo._economy.diamond = nDiamond;
    }

    public void addCoin(int iGold)
    {
        playerInfo._economy.coins += iGold;
    }

    public void addDiamond(int nDiamond)
    {
        playerInfo._economy.diamond += nDiamond;
    }

    /// <summary>
    /// Builds a new JsonObject on every call. Callers can add keys to it, as the daily challenge
    /// handler adds dailyChallengeCompleted, without touching the record.
    /// </summary>
    public JsonObject getEconomyJsonObject()
    {
        JsonObject jsonObject = new JsonObject();
        playerInfo._economy.writeToJson(jsonObject);
        return jsonObject;
    }

    public string getDailyChallengeInfo()
    {
        return playerInfo._economy.latestDailyChallengeDate;
    }

    public void setDailyChallengeInfo(string info)
    {
        playerInfo._economy.latestDailyChallengeDate = info;
    }

    public bool addSkin(string carName, string skinName)
    {
        //找到经济系统
        carinfo info = getCarInfoByName(carName);
        // An empty name marks an unknown car, and only that case returns false.
        if (info.name == string.Empty)
            return false;

        List<string> skins = info.skins;
        // An already owned skin returns true without adding a duplicate. A new skin is appended to
        // the stored car's list but not saved.
        foreach (string item in skins)
        {
            if (item == skinName)
            {
                return true;
            }
        }

        skins.Add(skinName);

        return true;
    }

    /// <summary>
    /// Always returns true; the time goes straight to setInfiniteValue.
    /// </summary>
    public bool addKeyConversionTimed(int nTime)
    {
        economy econ = getEconomy();
        econ.chestBoostHandler.setInfiniteValue(nTime);
        return true;
    }

    public bool addCarPart(string carName, int nIndex)
    {
        //找到经济系统
        carinfo info = getCarInfoByName(carName);
        if (info.name == string.Empty)
            return false;

        // Only indices 0 to 5 are accepted. For example, nIndex 6 returns false and nIndex 5 sets
        // the sixth slot; the change is not saved.
        if (nIndex < 0 || nIndex > 5)
            return false;

        bool[] infos = info.parts;
        infos[nIndex] = true;

        return true;
    }
    #region writeAndRead
    //读写搬到这里
    public JsonObject readJson(string fromWhere)
    {
        // Any other tag returns null at once and leaves playerInfo, readInfo and the counter
        // untouched.
        if (fromWhere != "netcheckcommand init" && fromWhere != "newlogin")
        {
            return null;
        }

        readInfo.Add(fromWhere);
        _callReadCount++;

        Debug.Log("has used NetCheckCommand: 4");
        #region read json file
        string save = SystemSafety.GetValue<string>("playerarchiving", null);
        // An empty or missing archive is seeded from the bundled NetCacheCfg/defaultInfo text.
        // That text is decrypted and stored only if decryption gives non-empty text.
        if (string.IsNullOrEmpty(save))
        {
            //如果是空的 去playprefs中取，如果还是空的，那么去resource读
            TextAsset textAsset = Resources.Load("NetCacheCfg/defaultInfo", typeof(TextAsset)) as TextAsset;
            string strData = textAsset.text;
            strData = SystemSafety.StringDecryptByDES(strData, "<DES_KEY>", "<DES_IV>");
            if (strData.Length > 0)
            {
                SystemSafety.SetValue<string>("playerarchiving", strData);
            }
        }
        //读取内容
        string sSave = SystemSafety.GetValue<string>("playerarchiving", "{ }");
        JsonObject objectInfo = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(sSave);
        #endregion

        #region 代码解析文件
        _status = objectInfo.GetString("status", string.Empty);
        _token = objectInfo.GetString("token", string.Empty);
        _classData = objectInfo.GetBool("clearData", false);
        // The whole root object is returned, not only its "player" section.
        JsonObject player = objectInfo;

        playerInfo.initWithJsonObject(player.GetJson("player"));
        #region  add special car info
        // Each key of the cloud-configured "cars" JSON goes to addSpecialCarInfo together with the
        // live cars dictionary.
        JsonObject carsInfo = CloudPlayerPrefs.SharedInstance.GetJson("cars");
        foreach (var item in carsInfo)
        {
            Singleton<NetOparatePurchaseCommand>.Instance.addSpecialCarInfo(Singleton<NetCacheDataManager>.Instance.getCarInfoDic(), item.Key);
        }
        #endregion
        #endregion
        // for the version upgrade.
        economy econ = getEconomy();
        // Folds an unclaimed career_sack into an unclaimed career_chest directly before it. For
        // example, a chest of 100 coins followed by a sack of 50 becomes a chest of 150, and the
        // sack is marked claimed. A sack with no such neighbour is renamed career_chest instead.
        for (int i = 0; i < econ.chests.Count; i++)
        {
            if (econ.chests[i].source == "career_sack" && !econ.chests[i].claimed)
            {
                if (i > 0)
                {
                    if (econ.chests[i - 1].source == "career_chest" && !econ.chests[i - 1].claimed)
                    {
                        econ.chests[i - 1].coins += econ.chests[i].coins;
                        econ.chests[i - 1].diamonds += econ.chests[i].diamonds;
                        econ.chests[i].claimed = true;
                    }
                    else
                    {
                        econ.chests[i].source = "career_chest";
                    }
                }
                else
                {
                    econ.chests[i].source = "career_chest";
                }
            }
        }
        // Removes every claimed chest, including sacks claimed just above. After each removal the
        // scan restarts at index 0, j is held and the bound i shrinks. For example, [claimed,
        // open, claimed] loses index 0, then the new index 1, then one pass finds nothing and
        // [open] remains.
        for (int i = econ.chests.Count, j = 0; j < i; j++)
        {
            for (int k = 0; k < econ.chests.Count; k++)
            {
                if (econ.chests[k].claimed)
                {
                    econ.chests.RemoveAt(k);
                    j--;
                    i = econ.chests.Count;
                    break;
                }
            }
        }

        return player;
    }
    
    public JsonObject getCacheJson()
    {
        try
        {
            // Uses the same layout readJson parses: status, token, clearData and the serialized
            // player.
            JsonObject headInfo = new JsonObject();
            headInfo.Add("status", _status);
            headInfo.Add("token", _token);
            headInfo.Add("clearData", _classData);

            JsonObject playerJson = new JsonObject();
            playerInfo.writeToJson(playerJson);
            headInfo.Add("player", playerJson);

            // Round-tripping through a string gives the caller a freshly parsed object, separate
            // from the one built here.
            string text = headInfo.ToString();

            string value = text;
            JsonObject objectInfo = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(value);
            return objectInfo;
        }
        catch
        {
            // Any exception is reported as an error event, and null is returned.
            Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.ErrorReprot, new object[] { "getCacheJson", 0, 0 });
        }
        return null;
    }

    public void writeJson(bool bIsFirst = false, string callfromwhere = "")
    {
        JsonObject cache = getCacheJson();
        // A null cache from a failed getCacheJson leaves the previous archive in place.
        if (cache != null)
        {
            SystemSafety.SetValue<string>("playerarchiving", cache.ToString());
        }
    }

    #endregion
}
