// Local stand-in for the server's chest commands: grants chests into the save and claims them.
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJson;
using UnityEngine;

public class NetOparateChestCommand : Singleton<NetOparateChestCommand>
{
    /// <summary>
    /// Indexed by placement: 0 is gold through 3 wooden; placements out of range are clamped to the
    /// ends.
    /// </summary>
    static readonly string[] Tiers = { "goldChest", "silverChest", "bronzeChest", "woodenChest" };

    static economy Econ { get { return Singleton<NetCacheDataManager>.Instance.getEconomy(); } }

    // 0 at the first league, 1 at the last: moves chest values from the normal towards the "best" tier.
    static float LeagueAlpha()
    {
        int count = LeagueManager.Instance.leagues.Count;
        // Example: with 5 leagues and currentLeague 2, alpha is 2 / 4 = 0.5; a single league
        // always gives 0.
        return count > 1 ? Mathf.Clamp01(Econ.currentLeague / (float)(count - 1)) : 0f;
    }

    static int Roll(JsonObject tier, JsonObject best, string min, string max)
    {
        float a = LeagueAlpha();
        int lo = (int)Mathf.Lerp(tier.GetInt(min, 0), best.GetInt(min, 0), a);
        int hi = (int)Mathf.Lerp(tier.GetInt(max, 0), best.GetInt(max, 0), a);
        // Example: goldMin 100, goldMax 200 with best 300 and 600 at alpha 0.5 gives 200 to 400
        // inclusive; missing keys read as 0, and a max below the min gives the min.
        return UnityEngine.Random.Range(lo, Math.Max(lo, hi) + 1);
    }

    static JsonObject Settings(string key)
    {
        // A missing or non-object entry gives an empty object, so rolls from it come out as 0.
        return CloudPlayerPrefs.SharedInstance.GetJson("ChestRandomizationManager").GetJson(key) ?? new JsonObject();
    }

    static chestinfo NewChest(string source)
    {
        chestinfo chest = new chestinfo();
        chest.init();
        chest.source = source;
        return chest;
    }

    static void AddPart(chestinfo chest, string car, int index)
    {
        chestpart part = new chestpart();
        part.init();
        part.partscar = car;
        part.partindex = index;
        // A part already unlocked when granted is marked a duplicate and worth duplicatePartCoins
        // (100 when unset).
        part.partsisDuplicate = Singleton<NetCacheDataManager>.Instance.isPartUnlock(car, index);
        if (part.partsisDuplicate)
        {
            part.partscoins = CloudPlayerPrefs.SharedInstance.GetInt("duplicatePartCoins", 100);
        }
        chest.chests.Add(part);
    }

    static void Store(chestinfo chest)
    {
        Econ.chests.Add(chest);
        Econ.hasReceivedChest = true;
    }

    // A race or reward chest: coins and diamonds by placement tier, parts drawn from the league's Chest table row when won.
    public void giveChest(int placement, bool win, string source, bool isUpgraded)
    {
        // Example: placement 1 picks "silverChest", and the best-tier key becomes
        // "bestSilverChest".
        string tier = Tiers[Mathf.Clamp(placement, 0, Tiers.Length - 1)];
        JsonObject normal = Settings(tier);
        JsonObject best = Settings("best" + char.ToUpper(tier[0]) + tier.Substring(1));
        chestinfo chest = NewChest(source);
        chest.placement = placement;
        chest.isUpgraded = isUpgraded;
        chest.coins = Roll(normal, best, "goldMin", "goldMax");
        chest.diamonds = Roll(normal, best, "premiumMin", "premiumMax");
        if (win)
        {
            // The Chest table row id is the league index plus one, falling back to row 1 when that
            // row is absent.
            ChestInfo table = LocalDataManager.Instance.GetChestInfoById(Econ.currentLeague + 1) ?? LocalDataManager.Instance.GetChestInfoById(1);
            if (table != null)
            {
                foreach (PartsInfo p in table.GetPartsInfosByPartsPool())
                {
                    AddPart(chest, p.carName, p.carPartIndex);
                }
            }
        }
        Store(chest);
    }

    // The bonus chest holds one of coins, diamonds or a part, picked by the "chance" weights of "bonusChestValues".
    public void giveBonusChest()
    {
        JsonObject values = CloudPlayerPrefs.SharedInstance.GetJson("bonusChestValues") ?? new JsonObject();
        List<string> picks = new List<string>();
        // Each entry appears chance times (1 when unset), so coins at 3 and part at 1 give the
        // part a one-in-four pick; a chance of 0 or less is never picked.
        foreach (var pair in values)
        {
            int chance = ((JsonObject)pair.Value).GetInt("chance", 1);
            for (int i = 0; i < chance; i++)
            {
                picks.Add(pair.Key);
            }
        }
        chestinfo chest = NewChest("bonus");
        string pick = picks.Count > 0 ? picks[UnityEngine.Random.Range(0, picks.Count)] : "coins";
        // With no car locked at the player's level there is no part to give, and coins are given.
        CarManager.CarPartDef part = pick == "part" ? CarManager.Instance.GetRandomPart() : null;
        if (pick == "diamonds")
        {
            JsonObject d = values.GetJson("diamonds");
            // The same entry serves as both ends of the range, so the league has no effect on
            // diamonds.
            chest.diamonds = Roll(d, d, "min", "max");
        }
        else if (part != null)
        {
            AddPart(chest, part.car, (int)part.part);
        }
        else
        {
            // Coins use the boosted gold settings, still scaled by league.
            chest.coins = Roll(Settings("goldChestBoosted"), Settings("bestGoldChestBoosted"), "goldMin", "goldMax");
        }
        Store(chest);
    }

    // "/career/finishNew" {trackId, showPos (the place), stars (crown ghosts beaten)}: raises the track rating (placement
    // medals + ghost stars, at most 6) and gives one chest per new medal: the track's regular chest first, then the special (sack) chests.
    public void OparateCareerChest(string command, JsonObject param, Action<Backend.JsonResponse> callback)
    {
        int track = param.GetInt("trackId", 0);
        int placement = param.GetInt("showPos", 4);
        // Example: showPos 2 with 3 stars gives 2 + 3 = 5; showPos 1 with 4 stars gives 7, clamped
        // to 6; a place outside 1 to 3 makes the rating 0 whatever the stars.
        int rating = Mathf.Clamp(Mathf.Clamp(4 - placement, 0, 3) + param.GetInt("stars", 0), 0, 6);
        if (placement < 1 || placement > 3)
        {
            rating = 0;
        }
        List<int> levels = Econ.careerLevelInfo;
        // The list is padded with zeros so the track index is always valid.
        while (levels.Count <= track)
        {
            levels.Add(0);
        }
        int old = levels[track];
        if (rating > old)
        {
            List<ObscuredString> regular = CloudPlayerPrefs.SharedInstance.GetStringList("careerChestsNew01");
            List<ObscuredString> special = CloudPlayerPrefs.SharedInstance.GetStringList("careerSpecialChestsNew01");
            // Example: old 2 and new 5 grant three sacks for i = 2, 3, 4, taken from special
            // entries 1, 2 and 3 with starCount 3, 4 and 5; only i = 0 gives the track's regular
            // chest, chosen by track index clamped to the list.
            for (int i = old; i < rating; i++)
            {
                string reward = null;
                if (i == 0 && regular != null && regular.Count > 0)
                {
                    reward = regular[Mathf.Clamp(track, 0, regular.Count - 1)];
                }
                else if (i > 0 && special != null && special.Count >= i)
                {
                    reward = special[i - 1];
                }
                chestinfo chest = NewChest(i == 0 ? "career_chest" : "career_sack");
                chest.starCount = i + 1;
                // When no reward text is found the empty chest is still stored.
                if (!string.IsNullOrEmpty(reward))
                {
                    JsonObject r = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(reward);
                    chest.coins = r.GetInt("coins", 0);
                    chest.diamonds = r.GetInt("diamonds", 0);
                    foreach (object o in r.GetArray("parts") ?? new JsonArray())
                    {
                        JsonObject p = (JsonObject)o;
                        AddPart(chest, p.GetString("car", string.Empty), p.GetInt("part", 0));
                    }
                }
                Store(chest);
            }
            // The rating only rises; an equal or lower result changes nothing and grants no chest.
            levels[track] = rating;
        }
        Reply(command, callback, new JsonObject { { "rating", levels[track] }, { "previousRating", old } });
        Singleton<NetCacheDataManager>.Instance.writeJson(false, "OparateCareerChest");
    }

    // "chest" {index, upgrade, video}: claims a chest. An upgrade doubles coins and diamonds and costs a key unless paid by video.
    public void OparateGetCareerChest(string command, JsonObject param, Action<Backend.JsonResponse> callback)
    {
        int index = param.GetInt("index", -1);
        List<chestinfo> chests = Econ.chests;
        // A bad index or an already claimed chest answers 404 without touching the economy.
        if (index < 0 || index >= chests.Count || chests[index].claimed)
        {
            callback(new Backend.JsonResponse(new JsonObject { { "status", "error" }, { "error", "no such chest" } }, command, 404));
            return;
        }
        chestinfo chest = chests[index];
        bool upgrade = param.GetBool("upgrade", false) || chest.isUpgraded;
        // A chest upgraded at grant always doubles for free; a requested upgrade without video
        // spends one key, and with no key the chest opens normally rather than failing.
        if (upgrade && !param.GetBool("video", false) && !chest.isUpgraded && !Econ.chestBoostHandler.tryUse(1))
        {
            upgrade = false;
        }
        int times = upgrade ? 2 : 1;
        NetCacheDataManager cache = Singleton<NetCacheDataManager>.Instance;
        cache.addCoin(chest.coins * times);
        cache.addDiamond(chest.diamonds * times);
        foreach (chestpart part in chest.chests)
        {
            // Unlock state is checked again at claim, since a part may have been unlocked after
            // the chest was granted; duplicate coins are not doubled.
            if (part.partsisDuplicate || cache.isPartUnlock(part.partscar, part.partindex))
            {
                cache.addCoin(part.partscoins);
            }
            else
            {
                cache.addCarPart(part.partscar, part.partindex);
            }
        }
        chest.claimed = true;
        chest.userUpgraded = upgrade;
        // Removing the claimed chest shifts every later chest's index down by one.
        chests.RemoveAt(index);
        Reply(command, callback, null);
        cache.writeJson(false, "OparateGetCareerChest");
    }

    static void Reply(string command, Action<Backend.JsonResponse> callback, JsonObject extra)
    {
        JsonObject body = new JsonObject { { "economy", Singleton<NetCacheDataManager>.Instance.getEconomyJsonObject() } };
        // The text round trip gives the reply its own copy of the economy, independent of the
        // cached object.
        JsonObject reply = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(body.ToString());
        if (extra != null)
        {
            foreach (var pair in extra)
            {
                reply[pair.Key] = pair.Value;
            }
        }
        reply.Add("status", "ok");
        if (callback != null)
        {
            callback(new Backend.JsonResponse(reply, command, 200));
        }
    }
}
