/*
 * Serves backend commands locally against the cached player record. oparateCommand dispatches on
 * the action string, sending upgrade, skin, unlock and career or chest actions to the purchase and
 * chest command singletons. The remaining actions are handled inline: they change the economy held
 * by NetCacheDataManager, reply through the callback with a JsonResponse carrying the command and
 * status 200, and mostly save with writeJson. init must run first, because its tag is one that
 * readJson accepts; the per-action tags are not, so those calls do not reload.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using static Backend;
using SimpleJson;

public class NetCheckCommand :Singleton<NetCheckCommand>
{
    Dictionary<string, List<string>> _dicCheckCommand = new Dictionary<string, List<string>>();
    static Dictionary<string, int> completeChallenge;

    #region NetCheck

    bool isNeedNetWork()
    {
        // A persisted flag read through SystemSafety; false when it has never been set.
        return SystemSafety.GetValue<bool>("neednetwork", false);
    }

    void setIsNeedNetWork(bool bIsNeed)
    {
        SystemSafety.SetValue<bool>("neednetwork", bIsNeed);
    }

    public void init()
    {
        Debug.Log("has used NetCheckCommand: 1");
        if (!isNeedNetWork())
        {
            List<string> localCommands = new List<string>()
            {
                "upgrade",
                "skin",
                "unlock",
                "chest",
                "bonusChest",
                "dailychallenge",
                "conversion",
                "freeDiamonds",
                "chestOpenVideo"
            };
        }
        Debug.Log("has used NetCheckCommand: 2");
        Debug.Log("has used NetCheckCommand: 3");
        // One of the two tags readJson accepts, so this call loads playerInfo from the archive.
        Singleton<NetCacheDataManager>.Instance.readJson("netcheckcommand init");
    }

    void Start()
    {
    }

    /// <summary>
    /// Dispatches on action only, and command is just echoed into the response. An unrecognised
    /// action reaches default, and the callback is never invoked.
    /// </summary>
    public void oparateCommand(string command, string action, JsonObject param, Action<JsonResponse> callback)
    {
        switch (action)
        {
            case "upgrade":
                Singleton<NetOparatePurchaseCommand>.Instance.OparateUpGradeCar(command, param, callback);
                break;
            case "skin":
                Singleton<NetOparatePurchaseCommand>.Instance.OparateSkinCar(command, param, callback);
                break;
            case "unlock":
                Singleton<NetOparatePurchaseCommand>.Instance.OparatePartCar(command, param, callback);
                break;
            case "/challenge/daily":
                {
                    // readJson returns null for this tag; the challenge info string is parsed as
                    // the reply body, and the record is saved after the reply.
                    Singleton<NetCacheDataManager>.Instance.readJson("/challenge/daily");
                    //response dailyChallengeInfo
                    var info = SingletonMono<DailyChallenge>.Instance.GetChallengeInfo();
                    JsonObject jsonobj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(info);
                    callback(new JsonResponse(jsonobj, command, 200));
                    Singleton<NetCacheDataManager>.Instance.writeJson(false, "/challenge/daily");
                }
                break;
            case "/career/finishNew":
                {
                    Singleton<NetOparateChestCommand>.Instance.OparateCareerChest(command, param, callback);
                }
                break;
            case "/login":
                // getCacheJson gives null if building the record failed, and that null body is
                // still sent.
                JsonObject objectInfo = Singleton<NetCacheDataManager>.Instance.getCacheJson();
                callback.Invoke(new JsonResponse(objectInfo, command, 200));
                break;
            case "chest":
                Singleton<NetOparateChestCommand>.Instance.OparateGetCareerChest(command, param, callback);
                break;
            case "dailychallenge":
                {
                    Singleton<NetCacheDataManager>.Instance.readJson("dailychallenge");
                    bool isFinishDailyChallenge = false;
                    // A missing time counts as 0. Only when SetFinishChallenge accepts it are a
                    // daily chest and the XP reward granted (cloud dailyChallengeExp, default
                    // 100). A levelUp chest follows when giveXP returns true.
                    float time = param.GetFloat("time", 0);
                    if (SingletonMono<DailyChallenge>.Instance.SetFinishChallenge(time))
                    {
                        isFinishDailyChallenge = true;

                        Singleton<NetOparateChestCommand>.Instance.giveChest(0, true, "dailychallenge", false);
                        if (Singleton<NetOparatePurchaseCommand>.Instance.giveXP((int)CloudPlayerPrefs.SharedInstance.GetInt("dailyChallengeExp", 100), false))
                        {
                            Singleton<NetOparateChestCommand>.Instance.giveChest(0, true, "levelUp", false);
                        }
                    }
                    JsonObject postObj = new JsonObject();
                    JsonObject econjsonobj = Singleton<NetCacheDataManager>.Instance.getEconomyJsonObject();
                    econjsonobj.Add("dailyChallengeCompleted", isFinishDailyChallenge);
                    postObj.Add("economy", econjsonobj);

                    // Round-tripping through a string gives a newly parsed object, and "status"
                    // "ok" is added beside "economy". The handlers below use the same pattern.
                    string value = postObj.ToString();
                    JsonObject objectInfo_2 = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(value);
                    objectInfo_2.Add("status", "ok");

                    callback(new JsonResponse(objectInfo_2, command, 200));
                }
                break;
            case "bonusChest":
                {
                    Singleton<NetCacheDataManager>.Instance.readJson("bonusChest");
                    bool bHasBonus = false;
                    economy econ = Singleton<NetCacheDataManager>.Instance.getEconomy();
                    for (int i = 0;i < econ.chests.Count;i++)
                    {
                        // An existing chest with source bonus blocks a new one; otherwise one use
                        // from bonusChestsHandler is needed.
                        if (!string.IsNullOrEmpty(econ.chests[i].source) && econ.chests[i].source == "bonus")
                        {
                            bHasBonus = true;
                        }
                    }
                    if (!bHasBonus)
                    {
                        if(econ.bonusChestsHandler.tryUse(1))
                        {
                            Singleton<NetOparateChestCommand>.Instance.giveBonusChest();
                        }
                    }

                    JsonObject postObj = new JsonObject();
                    JsonObject econjsonobj = Singleton<NetCacheDataManager>.Instance.getEconomyJsonObject();
                    postObj.Add("economy", econjsonobj);

                    string value2 = postObj.ToString();
                    JsonObject objectInfo_2 = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(value2);
                    objectInfo_2.Add("status", "ok");

                    callback(new JsonResponse(objectInfo_2, command, 200));

                    Singleton<NetCacheDataManager>.Instance.writeJson(false, "bonusChest");
                }
                break;
            case "conversion":
                {
                    Singleton<NetCacheDataManager>.Instance.readJson("conversion");
                    economy econ = Singleton<NetCacheDataManager>.Instance.getEconomy();
                    string typeStr = param.GetString("type", string.Empty); 
                    // Matched by substring, so any type containing coinConversion qualifies, with
                    // price and reward read from keys built from the full type. For example,
                    // coinConversion_1 with price 10 and reward 500 takes 10 diamonds and adds 500
                    // coins.
                    if (typeStr.Contains("coinConversion"))
                    {
                        int price = (int)CloudPlayerPrefs.SharedInstance.GetInt(typeStr + "_price", 0);
                        int reward = (int)CloudPlayerPrefs.SharedInstance.GetInt(typeStr + "_reward", 0);
                        var coins = Singleton<NetCacheDataManager>.Instance.getCoins();
                        Singleton<NetCacheDataManager>.Instance.setCoins(coins + reward);
                        var diamonds = Singleton<NetCacheDataManager>.Instance.getDiamond();
                        Singleton<NetCacheDataManager>.Instance.setDiamond(diamonds - price);

                        serverMessage message = new serverMessage();
                        message.addMessage("coins", reward, "conversion", string.Empty);
                        econ.messages.Add(message);
                    }
                    else if (typeStr == "keyConversion")
                    {
                        int price = (int)CloudPlayerPrefs.SharedInstance.GetInt(typeStr + "_price", 0);
                        int reward = (int)CloudPlayerPrefs.SharedInstance.GetInt(typeStr + "_reward", 0);
                        Singleton<NetCacheDataManager>.Instance.setDiamond(Singleton<NetCacheDataManager>.Instance.getDiamond() - price);

                        int value = econ.chestBoostHandler.extraValue;
                        // keyConversion adds the reward to the extra boost value, while
                        // keyConversionTimed passes it to setInfiniteValue. Both charge diamonds
                        // from keys built from the exact type.
                        econ.chestBoostHandler.extraValue = value + reward;
                    }
                    else if (typeStr == "keyConversionTimed")
                    {
                        int price = (int)CloudPlayerPrefs.SharedInstance.GetInt(typeStr + "_price", 0);
                        int reward = (int)CloudPlayerPrefs.SharedInstance.GetInt(typeStr + "_reward", 0);
                        Singleton<NetCacheDataManager>.Instance.setDiamond(Singleton<NetCacheDataManager>.Instance.getDiamond() - price);

                        econ.chestBoostHandler.setInfiniteValue(reward);
                    }

                    JsonObject postObj = new JsonObject();
                    JsonObject econjsonobj = Singleton<NetCacheDataManager>.Instance.getEconomyJsonObject();
                    postObj.Add("economy", econjsonobj);

                    string value2 = postObj.ToString();
                    JsonObject objectInfo_2 = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(value2);
                    objectInfo_2.Add("status", "ok");

                    callback(new JsonResponse(objectInfo_2, command, 200));

                    // Cleared after the reply is built and before writeJson, so messages added in
                    // this call are not kept in the archive.
                    econ.messages.Clear();
                    Singleton<NetCacheDataManager>.Instance.writeJson(false, "conversion");
                }
                break;
            case "freeDiamonds":
                {
                    // isNeedWrite returns true, so this reload is skipped and the in-memory record
                    // is used.
                    if (!Singleton<NetCacheDataManager>.Instance.isNeedWrite())
                    {
                        Singleton<NetCacheDataManager>.Instance.readJson("freeDiamonds");
                    }

                    string action_type = param.GetString("type", string.Empty);
                    economy econ = Singleton<NetCacheDataManager>.Instance.getEconomy();
                    // One use from freeDiamondsHandler grants videoReward diamonds (default 15);
                    // with no use left, the economy is returned unchanged.
                    if (econ.freeDiamondsHandler.tryUse(1))
                    {
                        int rewardDiamond = (int)CloudPlayerPrefs.SharedInstance.GetInt("videoReward", 15);
                        var value = Singleton<NetCacheDataManager>.Instance.getDiamond();
                        Singleton<NetCacheDataManager>.Instance.setDiamond(value + rewardDiamond);

                        serverMessage message = new serverMessage();
                        message.addMessage("diamonds", rewardDiamond, "video", string.Empty);
                        econ.messages.Add(message);
                    }

                    JsonObject postObj = new JsonObject();
                    JsonObject econjsonobj = Singleton<NetCacheDataManager>.Instance.getEconomyJsonObject();
                    postObj.Add("economy", econjsonobj);

                    string value2 = postObj.ToString();
                    JsonObject objectInfo_2 = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(value2);
                    objectInfo_2.Add("status", "ok");

                    callback(new JsonResponse(objectInfo_2, command, 200));

                    econ.messages.Clear();

                    Singleton<NetCacheDataManager>.Instance.writeJson(false, "freeDiamonds");
                }
                break;
            case "chestOpenVideo":
                {
                    Singleton<NetCacheDataManager>.Instance.readJson("chestOpenVideo");
                    string action_type = param.GetString("type", string.Empty);
                    economy econ = Singleton<NetCacheDataManager>.Instance.getEconomy();
                    // The result of tryUse is ignored, so the reply looks the same whether or not
                    // a use remained.
                    econ.openChestVideosHandler.tryUse(1);

                    // Here the record is saved before the reply is built, while most other inline
                    // handlers reply first.
                    Singleton<NetCacheDataManager>.Instance.writeJson(false, "chestOpenVideo");

                    JsonObject postObj = new JsonObject();
                    JsonObject econjsonobj = Singleton<NetCacheDataManager>.Instance.getEconomyJsonObject();
                    postObj.Add("economy", econjsonobj);

                    string value2 = postObj.ToString();
                    JsonObject objectInfo_2 = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(value2);
                    objectInfo_2.Add("status", "ok");

                    callback(new JsonResponse(objectInfo_2, command, 200));
                }
                break;
            default:
                break;
        }
    }
    #endregion
}
