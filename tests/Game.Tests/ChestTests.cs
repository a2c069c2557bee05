/*
 * Tests chests and car parts in two ways. The first two tests play the game through PlayerRun
 * scripts, split the output at each "> screen" marker, and read the saved game back from
 * PlayerPrefs.json. The rest call game logic directly. Tables points
 * Application.persistentDataPath at a new folder, writes the parts, pool and chest tables and has
 * LocalDataManager load them. Economy puts an economy into the net cache. Command and Shared,
 * imported from PlayerRun, run a local command against that economy and add shared values. Each of
 * these tests calls Tables first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using SimpleJson;
using UnityEngine;
using Xunit;
using static PlayerRun;

/// <summary>The parts and chests jobs from the start (a chest opened and claimed, a car built from its parts) and the rules they rest on.</summary>
public class ChestTests
{
    const string ToMenu = "wait 15\ncall SplashMenuController.OnPlayButton\nwait 3\n";

    /// <summary>
    /// Maps each car name to a fully built car: all five parts owned and five zero upgrade prices,
    /// with the name repeated inside the entry.
    /// </summary>
    static Dictionary<string, object> Built(params string[] cars)
    {
        return cars.ToDictionary(c => c, c => (object)new { name = c, upgradePrices = new int[5], parts = new[] { true, true, true, true, true } });
    }

    /// <summary>
    /// Current Unix time in seconds, used as lastUpdate for the chestBoost and bonusChests
    /// counters.
    /// </summary>
    static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

    /// <summary>
    /// The save is a JSON string stored under strings.ss_playerarchiving, so callers parse the
    /// returned text a second time.
    /// </summary>
    static string Save(string data)
    {
        var prefs = JsonDocument.Parse(File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")));
        return prefs.RootElement.GetProperty("strings").GetProperty("ss_playerarchiving").GetString();
    }

    [Fact]
    public void AChestOpensWithAKeyOrAsItIsAndItsRewardsStayWhileAVideoOrAMissingKeyOpensNothing()
    {
        // One key (chestBoost lastValue 1) and two chests. The ranked chest holds 150 coins, 2
        // diamonds and Lancia part 1; the career chest holds 80 coins and no parts.
        string data = PlayerRun.Device(new
        {
            coins = 1000,
            diamonds = 50,
            xp = new { level = 3, totalXP = 700, totalXPToday = 0 },
            cars = Built("2.Datsun"),
            chestBoost = new { lastUpdate = Now, lastValue = 1 },
            chests = new object[]
            {
                new { source = "matchmaking", coins = 150, diamonds = 2, parts = new[] { new { car = "Lancia", part = 1 } } },
                new { source = "career_chest", coins = 80, diamonds = 0, parts = new object[0] },
            },
        });
        // Pieces: 1 shows the first chest, 3 the key unlock and its rewards, 4 the second chest
        // with no key left, 5 the out-of-keys popup, 6 the rewards after Skip and 7 the main menu.
        string output = PlayerRun.Play(data, ToMenu + "call MenuStateController.OpenMenu REWARDS\nwait 3\nclick UpgradeButton\nscreen\n"
            + "click videoButton\nwait 1\nscreen\nclick unlockButton\nwait 5\nscreen\nclick ExitButtonObject\nwait 4\n"
            + "click UpgradeButton\nscreen\nclick unlockButton\nwait 1\nscreen\nclick NoButton\nclick SkipButton\nwait 4\nscreen\n"
            + "click ExitButtonObject\nwait 6\nscreen\nquit\n");
        string[] screens = output.Split("> screen");
        Assert.Contains("ChestOpen/titleText: Ranked race reward", screens[1]);
        Assert.Contains("UnlockPanel/keyRoot/keyCount: 1/5", screens[1]);
        Assert.Contains("UnlockPanel/contentText: Open it with a key or a video.", screens[1]);
        Assert.Contains("UnlockPanel/keyRoot/KeyTimer/NextKey/timeLeft: Next key in ", screens[1]);
        // Log lines land in the piece of the last screen before them, so this line comes from the
        // video click after screen 1. ClaimChest missing from the same piece shows that the click
        // claimed nothing.
        Assert.Contains("IronSourceHelper: no rewarded video to show", screens[1]);
        Assert.DoesNotContain("ClaimChest", screens[1]);
        Assert.Contains("ChestOpen/KeyNumText: 0/5", screens[3]);
        Assert.Contains("Item1/DisplayRoot/ChetsItem/amountText: 150", screens[3]);
        Assert.Contains("Item2/DisplayRoot/ChetsItem/amountText: 2", screens[3]);
        Assert.Contains("Item3/DisplayRoot/ChetsItem/amountText: Lancia Turbo", screens[3]);
        Assert.Contains("UnlockPanel/contentText: Not enough keys.", screens[4]);
        Assert.Contains("PopupController/popupHeader: Out of keys", screens[5]);
        Assert.Contains("PopupController/plainMessage: Get more keys in the shop.", screens[5]);
        Assert.Contains("Item1/DisplayRoot/ChetsItem/amountText: 80", screens[6]);
        Assert.Contains("menu: MAINMENU", screens[7]);
        // The key doubled the first chest: 1000 + 2 * 150 + 80 coins, 50 + 2 * 2 diamonds.
        Assert.Contains("topBar/Coins/currencyText: 1380", screens[7]);
        Assert.Contains("topBar/Diamonds/currencyText: 54", screens[7]);

        // The save holds no chests and does hold the Lancia part from the first chest. A second
        // run on the folder then reads the same totals back.
        var economy = JsonDocument.Parse(Save(data)).RootElement.GetProperty("player").GetProperty("economy");
        Assert.Equal(0, economy.GetProperty("chests").GetArrayLength());
        Assert.True(economy.GetProperty("cars").GetProperty("Lancia").GetProperty("parts")[1].GetBoolean());
        string second = PlayerRun.Play(data, ToMenu + "screen\nquit\n");
        Assert.Contains("topBar/Coins/currencyText: 1380", second);
        Assert.Contains("topBar/Diamonds/currencyText: 54", second);
    }

    [Fact]
    public void FiveBoughtPartsBuildTheCarAndTheLevelTheyReachGivesTheLevelUpChest()
    {
        string data = PlayerRun.Device(new
        {
            coins = 1000,
            diamonds = 100,
            xp = new { level = 3, totalXP = 700, totalXPToday = 0 },
            cars = Built("2.Datsun"),
        });
        // Screens 1-3 cover the ENGINE part: the garage, the purchase popup and the result (100 -
        // 20 = 80 diamonds). The loop then buys three parts without screens, so screen 4 shows 100
        // - 4 × 20 = 20.
        string script = ToMenu + "call MainMenuController.OnGarageButton\nwait 2\nclick NextButton\nwait 1\nscreen\nclick ENGINE/button\nscreen\nclick YesButton\nwait 6\nscreen\n";
        foreach (string part in new[] { "TRANSMISSION", "EXHAUST", "NITROUS" }) script += "click " + part + "/button\nclick YesButton\nwait 6\n";
        // After BODY completes the car, screen 5 offers the level reward, 6 shows the level-up
        // chest, 7 its rewards after Skip, 8 the car-build menu after exit and 9 the garage after
        // Continue.
        script += "screen\nclick BODY/button\nclick YesButton\nwait 6\nscreen\nclick levelRoot/ClaimButton\nwait 3\nscreen\nclick SkipButton\nwait 2\nscreen\nwait 6\n"
            + "click ExitButtonObject\nwait 6\nscreen\nclick ContinueButton\nwait 2\nscreen\nquit\n";
        string[] screens = PlayerRun.Play(data, script).Split("> screen");
        Assert.Contains("garage/header/carName: Lancia", screens[1]);
        Assert.Contains("partRoot/ENGINE/priceRoot/priceText: 20", screens[1]);
        Assert.Contains("partRoot/BODY/button [button]", screens[1]);
        Assert.Contains("PopupController/popupHeader: Confirm purchase", screens[2]);
        Assert.Contains("garage/header/Diamonds/currencyText: 80", screens[3]);
        Assert.DoesNotContain("ENGINE/priceRoot", screens[3]);
        Assert.Contains("partRoot/TRANSMISSION/priceRoot/priceText: 20", screens[3]);
        Assert.Contains("garage/header/Diamonds/currencyText: 20", screens[4]);
        Assert.Contains("rewards/levelRoot/ClaimButton [button]", screens[5]);
        Assert.Contains("ChestOpen/titleText: Level up reward", screens[6]);
        // The level-up chest (gold tier) drew 300-500 coins, 2-5 diamonds and three parts from the tables.
        Assert.Contains("Item1/DisplayRoot/ChetsItem/NormalBGRoot/titleText: Coins", screens[7]);
        Assert.Contains("Item2/DisplayRoot/ChetsItem/NormalBGRoot/titleText: Diamonds", screens[7]);
        Assert.Matches("Item3/DisplayRoot/ChetsItem/amountText: (Datsun|Lancia|Muscle) [A-Z][a-z]+", screens[7]);
        Assert.Contains("menu: CAR_BUILD", screens[8]);
        Assert.Contains("garage/header/carName: Lancia", screens[9]);
        Assert.Contains("garage/normalRoot/UpgradeButton [button]", screens[9]);

        // Five parts took the XP from 700 to 1200 and the level from 3 to 4. The coin range leaves
        // room for the chest's random draw on top of the 1000 start.
        var economy = JsonDocument.Parse(Save(data)).RootElement.GetProperty("player").GetProperty("economy");
        Assert.Equal(4, economy.GetProperty("xp").GetProperty("level").GetInt32());
        Assert.Equal(1200, economy.GetProperty("xp").GetProperty("totalXP").GetInt32());
        Assert.InRange(economy.GetProperty("coins").GetInt32(), 1300, 1800);
        Assert.Equal(0, economy.GetProperty("chests").GetArrayLength());
    }

    // ---- the rules, on the local economy and the shared tables ----

    static Dictionary<string, object> Pool(int id, params int[] partAndWeight)
    {
        // Builds a pool from (part id, weight) pairs: Pool(1, 1, 0, 2, 1, 3, 3) gives part1 = 1 at
        // weight 0, part2 = 2 at weight 1 and part3 = 3 at weight 3. The integer halving drops a
        // trailing odd value.
        var pool = new Dictionary<string, object> { { "id", id } };
        for (int i = 0; i < partAndWeight.Length / 2; i++)
        {
            pool["part" + (i + 1)] = partAndWeight[2 * i];
            pool["part" + (i + 1) + "_prob"] = partAndWeight[2 * i + 1];
        }
        return pool;
    }

    /// <summary>The shared tables as the login delivers them: parts 1-4 are the Lancia's first four, pool 1 weighs parts 1, 2, 3 as 0, 1, 3 and pool 2 holds parts 2 and 4.</summary>
    static LocalDataManager Tables(int currentNum, int incentiveNum)
    {
        // Each call starts from a new data folder, so tables and saves from earlier tests are not
        // seen.
        Application.persistentDataPath = PlayerRun.NewDataFolder();
        Shared("PartsTable", Enumerable.Range(1, 4).ToDictionary(i => i.ToString(), i => new { id = i, carName = "Lancia", carPartIndex = i - 1 }));
        Shared("PartsPoolTable", new Dictionary<string, object> { { "1", Pool(1, 1, 0, 2, 1, 3, 3) }, { "2", Pool(2, 2, 1, 4, 1) } });
        // Chest 1 draws currentNum parts from pool 1, then incentiveNum parts from pool 2, and
        // none from its as pool.
        Shared("ChestTable", new Dictionary<string, object> { { "1", new { id = 1, currentPartsPoolId = 1, currentPartsRandomNum = currentNum,
            incentivePartsPoolId = 2, incentivePartsRandomNum = incentiveNum, asPartsPoolId = 2, asPartsRandomNum = 0 } } });
        var tables = LocalDataManager.Instance ?? new GameObject("LocalDataManager").AddComponent<LocalDataManager>();
        // Invokes the non-public OnLoaded with the shared prefs, the step a login runs, so the
        // manager reads the tables just written.
        typeof(LocalDataManager).GetMethod("OnLoaded", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tables, new object[] { CloudPlayerPrefs.SharedInstance });
        return tables;
    }

    [Fact]
    public void AChestDrawsItsPartsByWeightAndNeverTheSamePartTwice()
    {
        var tables = Tables(2, 1);
        // Repeated 200 times because the draw is random.
        for (int i = 0; i < 200; i++)
        {
            // Pool 1 has two drawable parts (2, 3); pool 2 then may only give the one not drawn yet (4).
            var ids = tables.GetChestInfoById(1).GetPartsInfosByPartsPool().Select(p => p.id).OrderBy(id => id);
            Assert.Equal(new[] { 2, 3, 4 }, ids);
        }
        int threes = 0;
        // Pool 1 weighs parts 1-3 as 0, 1 and 3, so part 1 never comes and part 3 should come
        // about 3/4 of the time, 1500 of 2000; the range allows 150 either way. Each call appends
        // its draw to the list passed in.
        for (int i = 0; i < 2000; i++)
        {
            var drawn = new List<PartsInfo>();
            tables.GetPartsPoolInfoById(1).GetPartsInfosByProb(1, drawn);
            Assert.NotEqual(1, drawn[0].id);
            if (drawn[0].id == 3) threes++;
        }
        Assert.InRange(threes, 1350, 1650);
    }

    /// <summary>
    /// Serializes {economy: value}, parses it with SimpleJson into the net cache's playerInfo and
    /// returns the cache's economy. Tests keep that object and read it after Command, so the
    /// commands change it in place.
    /// </summary>
    static economy Economy(object value)
    {
        var cache = Singleton<NetCacheDataManager>.Instance;
        cache.playerInfo.initWithJsonObject(SimpleJson.SimpleJson.DeserializeObject<JsonObject>(JsonSerializer.Serialize(new { economy = value })));
        return cache.getEconomy();
    }

    [Fact]
    public void OpeningAChestAtOnceCostsOneKeyAndDoublesItWhileWithoutKeysItIsClaimedAsItIs()
    {
        Tables(0, 0);
        var chests = new[] { new { source = "matchmaking", coins = 100, diamonds = 3, parts = new[] { new { car = "2.Datsun", part = 2 } } } };
        var cars = Built("2.Datsun");
        cars["2.Datsun"] = new { name = "2.Datsun", upgradePrices = new int[5], parts = new[] { true, true, false, true, true } };
        // (keys, extra keys, video) -> (coins, diamonds, keys left)
        foreach (var c in new[] { new[] { 2, 0, 0, 200, 6, 1 }, new[] { 0, 0, 0, 100, 3, 0 }, new[] { 0, 1, 0, 200, 6, 0 }, new[] { 0, 0, 1, 200, 6, 0 } })
        {
            var econ = Economy(new { coins = 0, diamonds = 0, cars, chests, chestBoost = new { lastUpdate = Now, lastValue = c[0], extraValue = c[1] } });
            var reply = Command("chest", new { index = 0, upgrade = true, video = c[2] == 1 });
            Assert.True(reply.success);
            Assert.Equal(c[3], econ.coins);
            Assert.Equal(c[4], econ.diamond);
            Assert.Empty(econ.chests);
            Assert.True(econ.cars["2.Datsun"].parts[2]);
            // The client's view of the keys (EconomyHelper.GetChestBoost) reads the same count from the reply.
            Assert.Equal(c[5], new EconomyHelper.IntervalHelper(reply.json.GetJson("economy").GetJson("chestBoost")).getValue());
        }
        // A part drawn as a duplicate gives the coins it was drawn with; a chest that is not there answers an error.
        var duplicate = new[] { new { source = "matchmaking", coins = 100, parts = new[] { new { car = "2.Datsun", part = 2, isDuplicate = true, coins = 40 } } } };
        var owned = Economy(new { coins = 0, diamonds = 0, cars, chests = duplicate });
        // With upgrade off nothing doubles, so the coins come to 100 + 40, and the duplicate part
        // leaves slot 2 unowned.
        Command("chest", new { index = 0, upgrade = false });
        Assert.Equal(100 + 40, owned.coins);
        Assert.False(owned.cars["2.Datsun"].parts[2]);
        Assert.False(Command("chest", new { index = 0 }).success);
    }

    [Fact]
    public void OneBonusChestWaitsAtATimeUntilTheDaysBonusChestsAreUsedUp()
    {
        Tables(0, 0);
        // Chance 1 makes every bonus chest give coins, and min = max fixes the amount at 250.
        Shared("bonusChestValues", new { coins = new { chance = 1 } });
        Shared("ChestRandomizationManager", new { goldChestBoosted = new { goldMin = 250, goldMax = 250 } });
        var econ = Economy(new { coins = 0, bonusChests = new { lastUpdate = Now, lastValue = 2 } });
        // The second call finds a bonus chest still waiting and adds none.
        Command("bonusChest", new { });
        Command("bonusChest", new { });
        var bonus = Assert.Single(econ.chests);
        Assert.Equal("bonus", bonus.source);
        Assert.Equal(250, bonus.coins);
        // Claiming frees the slot, so the next call adds the day's second chest, which is claimed
        // for 250 more. The last call finds both bonus chests used, which leaves no chest and 500
        // coins.
        Command("chest", new { index = 0 });
        Command("bonusChest", new { });
        Command("chest", new { index = 0 });
        Command("bonusChest", new { });
        Assert.Empty(econ.chests);
        Assert.Equal(500, econ.coins);
    }

    [Fact]
    public void APartGivesItsUnlockXpAndPassingALevelGivesOneLevelUpChestFromTheTables()
    {
        // One part per chest from pool 1, none from pool 2.
        Tables(1, 0);
        Shared("cars", new Dictionary<string, object> { { "Lancia", new { totalPrice = 80000, unlockPartPrice = 20, unlockXp = 100, skins = new { } } } });
        // Levels 1-4 need 220, 370, 560 and 800 XP. The gold chest's min = max fixes it at 300
        // coins and 2 diamonds.
        Shared("experienceLevels", new[] { 220, 370, 560, 800 });
        Shared("ChestRandomizationManager", new { goldChest = new { goldMin = 300, goldMax = 300, premiumMin = 2, premiumMax = 2 } });
        // The purchase is reported to analytics last, for the player the game shows.
        var infoc = new GameObject("InfocNativeUtil");
        infoc.AddComponent<InfocNativeUtil>();
        MyPlayer.Me = new MyPlayer(MyPlayer.Type.PLAYER);
        // Level 3 runs from 220 + 370 to 220 + 370 + 560 total XP.
        var econ = Economy(new { diamonds = 50, xp = new { level = 3, totalXP = 1000, totalXPToday = 0 } });

        // The first unlock gives 50 - 20 = 30 diamonds and 1000 + 100 = 1100 XP, still under 1150,
        // so no chest. The second reaches 1200, passing 1150 into level 4, and adds one chest. The
        // third reaches 1300, still inside level 4 (up to 1950), so it adds no chest.
        Assert.True(Command("unlock", new { car = "Lancia", type = 0 }).success);
        Assert.Equal(30, econ.diamond);
        Assert.True(econ.cars["Lancia"].parts[0]);
        Assert.Equal(3, Convert.ToInt32(econ.xp["level"]));
        Assert.Empty(econ.chests);

        Command("unlock", new { car = "Lancia", type = 1 });
        Assert.Equal(4, Convert.ToInt32(econ.xp["level"]));
        Assert.Equal(1200, Convert.ToInt32(econ.xp["totalXP"]));
        var chest = Assert.Single(econ.chests);
        Assert.Equal("levelUp", chest.source);
        Assert.Equal(300, chest.coins);
        Assert.Equal(2, chest.diamonds);
        // Pool 1 draws one part; part 1 weighs nothing, so it is part 2 or 3 (Lancia slot 1 is owned now, so slot 1 is a duplicate).
        var part = Assert.Single(chest.chests);
        Assert.Contains(part.partindex, new[] { 1, 2 });
        Assert.Equal(part.partindex == 1, part.partsisDuplicate);

        Command("unlock", new { car = "Lancia", type = 2 });
        Assert.Single(econ.chests);
        UnityEngine.Object.DestroyImmediate(infoc);
    }
}
