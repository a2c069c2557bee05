/*
 * Holds the player's currencies, chests, cars, purchases, messages and five refill counters, and
 * loads or saves all of it as one JSON object. Loading resets everything through init. Each
 * IntervalHandler then parses its own section, and chestinfo and carinfo parse theirs, while
 * serverMessage is rebuilt from its fields. Saving writes the same keys back, with the refill
 * counters as produced by getResponseData. userConfigureJson is a free key-value store read and
 * written under "userconfigure".
 */
using System.Collections.Generic;
using SimpleJson;

public class economy
{
    public int diamond;
    public int currentLeague;
    public int coins;
    public int currentPityTimer;
    public List<string> purchases;
    public int latestLeagueUpReward;
    public List<chestinfo> chests;
    public List<int> levelRatings;
    public List<int> careerLevelInfo;
    public string latestDailyChallengeDate;
    public List<int> chestIndex;
    public Dictionary<string, carinfo> cars;
    public bool hasReceivedChest;
    public bool adsRemoved;
    public int freeNameChanges;
    public Dictionary<string, object> xp;
    public List<serverMessage> messages;
    public int rank;
    public IntervalHandler chestBoostHandler;
    public IntervalHandler freeDisconnectsHandler;
    public IntervalHandler freeDiamondsHandler;
    public IntervalHandler bonusChestsHandler;
	public IntervalHandler openChestVideosHandler;
    public JsonObject userConfigureJson = new JsonObject();

    public economy()
    {
    }

    public void SetUserConfigData(string key, object value)
    {
        // An existing key is never overwritten; only new keys are added.
        if (!userConfigureJson.ContainsKey(key))
        {
            userConfigureJson.Add(key, value);
        }
    }

    public object GetUserConfigData(string key)
    {
        // Returns null for a missing key.
        if (userConfigureJson.ContainsKey(key))
        {
            return userConfigureJson[key];
        }
        return null;
    }

    public void init()
    {
        diamond = 0;
        currentLeague = 0;
        coins = 0;
        currentPityTimer = 0;
        purchases = new List<string>();
        latestLeagueUpReward = 0;
        chests = new List<chestinfo>();
        levelRatings = new List<int>();
        careerLevelInfo = new List<int>();
        latestDailyChallengeDate = string.Empty;
        chestIndex = new List<int>();
        cars = new Dictionary<string, carinfo>();
        hasReceivedChest = false;
        adsRemoved = false;
        // A fresh economy gets two free name changes, but loading uses 0 when the key is missing.
        freeNameChanges = 2;
        xp = new Dictionary<string, object>();
        messages = new List<serverMessage>();
        rank = 0;
        userConfigureJson = new JsonObject();
        // Each handler starts full, with its kind's cap and interval.
        chestBoostHandler = new IntervalHandler(IntervalHandler.ChestBoost);
		freeDisconnectsHandler = new IntervalHandler (IntervalHandler.FreeDisconnect);
        freeDiamondsHandler = new IntervalHandler(IntervalHandler.FreeDiamonds);
        bonusChestsHandler = new IntervalHandler(IntervalHandler.BonustChect);
		openChestVideosHandler = new IntervalHandler(IntervalHandler.OpenChestVideos);
    }

    public void initWithJsonObject(JsonObject obj)
    {
        init();
        JsonObject freeDisconnects = obj.GetJson("freeDisconnects");
        // After each parse, the interval and cap are reset to the static constants, so saved
        // values for them are ignored. For bonus chests, parse first sets BonustChectMaxValue from
        // PriviFenSDKUtils, so the cap assigned below is that value.
        freeDisconnectsHandler.parse(freeDisconnects);
		freeDisconnectsHandler.intervalSeconds = IntervalHandler.FreeDisconnectIntervalSeconds;
        freeDisconnectsHandler.maxValue = IntervalHandler.FreeDisconnectMaxValue;
        JsonObject bonusChests = obj.GetJson("bonusChests");
        bonusChestsHandler.parse(bonusChests);
        bonusChestsHandler.intervalSeconds = IntervalHandler.BonustChectIntervalSeconds;
        bonusChestsHandler.maxValue = IntervalHandler.BonustChectMaxValue;
        JsonObject freeDiamonds = obj.GetJson("freeDiamonds");
        freeDiamondsHandler.parse(freeDiamonds);
        freeDiamondsHandler.intervalSeconds = IntervalHandler.FreeDiamondsIntervalSeconds;
        freeDiamondsHandler.maxValue = IntervalHandler.FreeDiamondsMaxValue;
        JsonObject openChestVideos = obj.GetJson("openChestVideos");
        openChestVideosHandler.parse(openChestVideos);
        openChestVideosHandler.intervalSeconds = IntervalHandler.OpenChestVideosIntervalSeconds;
        openChestVideosHandler.maxValue = IntervalHandler.OpenChestVideosMaxValue;
        JsonObject chestBoost = obj.GetJson("chestBoost");
        UnityEngine.Debug.Log("xiaoming   chestBoost" + chestBoost.ToString());
        chestBoostHandler.parse(chestBoost);
        UnityEngine.Debug.Log("xiaoming   lastUpdate = " + chestBoostHandler.lastUpdate);
        UnityEngine.Debug.Log("xiaoming   lastValue = " + chestBoostHandler.lastValue);
        UnityEngine.Debug.Log("xiaoming   infiniteValue = " + chestBoostHandler.infiniteValue);
        chestBoostHandler.intervalSeconds = IntervalHandler.ChestBoostIntervalSeconds;
        chestBoostHandler.maxValue = IntervalHandler.ChestBoostMaxValue;
        diamond = obj.GetInt("diamonds", 0);
        currentLeague = obj.GetInt("currentLeague", 0);
        coins = obj.GetInt("coins", 0);
        currentPityTimer = obj.GetInt("currentPityTimer", 0);
        JsonArray tempArray = obj.GetArray("purchases");
        // Each purchase entry is cast to string.
        foreach (string item in tempArray)
        {
            purchases.Add(item);
        }
        latestLeagueUpReward = obj.GetInt("latestLeagueUpReward", 0);
        tempArray = obj.GetArray("chests");
        // Each chest entry becomes a chestinfo read through its own initWithJsonObject.
        foreach (var item in tempArray)
        {
            chestinfo inst = new chestinfo();
            inst.initWithJsonObject((JsonObject)item);
            chests.Add(inst);
        }
        int[] tempArray2 = obj.GetIntArray("levelRatings");
        foreach (int item in tempArray2)
        {
            levelRatings.Add(item);
        }
        string test = string.Empty;
        // careerLevelInfo is optional; without it the list stays empty.
        if (obj.ContainsKey("careerLevelInfo"))
        {
            tempArray2 = obj.GetIntArray("careerLevelInfo");
            foreach (var item in tempArray2)
            {
                test += item.ToString();
                test += "   ";
                careerLevelInfo.Add(item);
            }
        }
        // The date is read from and written to the key "latestDailyChallengeInfo".
        latestDailyChallengeDate = obj.GetString("latestDailyChallengeInfo", string.Empty);
        tempArray2 = obj.GetIntArray("chestIndex");
        for (int i = 0; i < tempArray2.Length; ++i)
        {
            chestIndex.Add(tempArray2[i]);
        }
        hasReceivedChest = obj.GetBool("hasReceivedChest", false);
        adsRemoved = obj.GetBool("adsRemoved", false);
        // A "removeads" purchase sets adsRemoved even when the stored flag is false.
        foreach (var item in purchases)
        {
            if (item == "removeads")
            {
                adsRemoved = true;
            }
        }
        freeNameChanges = obj.GetInt("freeNameChanges", 0);
        JsonObject xpTemp = obj.GetJson("xp");
        foreach (var item in xpTemp)
        {
            xp[item.Key] = item.Value;
        }
        JsonArray msgArray = obj.GetArray("messages");
        // Each message gets a fresh id from the current time in addMessage, so any stored id is
        // not kept.
        foreach (JsonObject item in msgArray)
        {
            serverMessage inst = new serverMessage();
            inst.addMessage(item.GetString("type", string.Empty), item.GetInt("amount", 0), item.GetString("source", string.Empty), item.GetString("message", string.Empty));
            messages.Add(inst);
        }
        rank = obj.GetInt("rank", 0);
        // Replaces the empty object from init with the saved store.
        userConfigureJson = obj.GetJson("userconfigure");
        JsonObject carsJson = obj.GetJson("cars");
        // Cars are keyed by the JSON property name, and each is read by carinfo.
        foreach (var item in carsJson)
        {
            JsonObject temp = carsJson.GetJson(item.Key);
            carinfo inst = new carinfo();
            inst.initWithJsonObject(temp);
            cars[item.Key] = inst;
        }
    }

    public void writeToJson(JsonObject obj)
    {
        obj.Add("diamonds", diamond);
        obj.Add("currentLeague", currentLeague);
        JsonObject disconnectTemp = new JsonObject();
        // Counters are written with times recomputed at this moment by getResponseData.
        obj.Add("freeDisconnects", freeDisconnectsHandler.getResponseData());
        obj.Add("bonusChests", bonusChestsHandler.getResponseData());
        obj.Add("freeDiamonds", freeDiamondsHandler.getResponseData());
        obj.Add("openChestVideos", openChestVideosHandler.getResponseData());
        obj.Add("chestBoost", chestBoostHandler.getResponseData());
        obj.Add("coins", coins);
        obj.Add("currentPityTimer", currentPityTimer);
        obj.Add("purchases", purchases);
        obj.Add("latestLeagueUpReward", latestLeagueUpReward);
        JsonArray tempChests = new JsonArray();
        foreach (var item in chests)
        {
            JsonObject temp = new JsonObject();
            item.writeToJson(temp);
            tempChests.Add(temp);
        }
        obj.Add("chests", tempChests);
        obj.Add("levelRatings", levelRatings);
        obj.Add("careerLevelInfo", careerLevelInfo);
        obj.Add("latestDailyChallengeInfo", latestDailyChallengeDate);
        obj.Add("chestIndex", chestIndex);
        obj.Add("hasReceivedChest", hasReceivedChest);
        // The same removeads rule applies here, so the saved flag agrees with purchases.
        foreach (var item in purchases)
        {
            if (item == "removeads")
            {
                adsRemoved = true;
            }
        }
        obj.Add("adsRemoved", adsRemoved);
        obj.Add("freeNameChanges", freeNameChanges);
        JsonObject xpTemp = new JsonObject();
        foreach (var item in xp)
        {
            xpTemp.Add(item);
        }
        obj.Add("xp", xpTemp);
        List<JsonObject> msgArray = new List<JsonObject>();
        foreach (var item in messages)
        {
            JsonObject temp = new JsonObject();
            item.parseToJson(temp);
            msgArray.Add(temp);
        }
        // Messages are written as an array of objects in the shape parseToJson gives.
        obj.Add("messages", msgArray.ToArray());
        obj.Add("rank", rank);
        JsonObject carsJson = new JsonObject();
        // Each car is written under its dictionary key, the same key used when loading.
        obj.Add("cars", carsJson);
        foreach (var item in cars)
        {
            JsonObject temp = new JsonObject();
            item.Value.writeToJson(temp);
            carsJson.Add(item.Key, temp);
        }
        obj.Add("userconfigure", userConfigureJson);
    }
}
