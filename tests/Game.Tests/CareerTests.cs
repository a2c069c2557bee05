using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using SimpleJson;
using UnityEngine;
using Xunit;
using static PlayerRun;

/// <summary>The time trial with its ghost and leaderboard, the career and the daily challenge from the start, and the rules they rest on.</summary>
public class CareerTests
{
    const string ToMenu = "wait 15\ncall SplashMenuController.OnPlayButton\nwait 3\n";
    const string ToTimeTrial = ToMenu + "click SINGLE/button\nwait 1\nclick TimeTrialButton\nwait 1\nclick TrackButton\nwait 1\nclick track01\nwait 1\n";

    /// <summary>A returning player named name, with a built Datsun.</summary>
    static string Device(string name)
    {
        var economy = new
        {
            coins = 1000,
            diamonds = 100,
            xp = new { level = 2, totalXP = 300, totalXPToday = 0 },
            cars = new Dictionary<string, object> { { "2.Datsun", new { upgradePrices = new int[5], parts = new[] { true, true, true, true, true } } } },
        };
        string save = JsonSerializer.Serialize(new { player = new { username = name, economy } });
        return PlayerRun.NewDataFolder(JsonSerializer.Serialize(new { strings = new Dictionary<string, string> { { "ss_playerarchiving", save } } }));
    }

    static JsonElement Economy(string data)
    {
        var prefs = JsonDocument.Parse(File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")));
        string save = prefs.RootElement.GetProperty("strings").GetProperty("ss_playerarchiving").GetString();
        return JsonDocument.Parse(save).RootElement.GetProperty("player").GetProperty("economy");
    }

    /// <summary>RaceTests' touches round track01, two bends a lap (53.441 s for two laps); without them the car scrapes along the barriers (79.338 s).</summary>
    static string Drive(int bends) => RaceTests.Drive(bends);

    /// <summary>A time trial from TIME_TRIAL: the race, its result screen, and back through REWARDS.</summary>
    static string TimeTrial(string driving)
    {
        return "speed 4\nclick StartButton\nuntil GO! 30\nspeed 8\n" + driving + "until Your time 200\nwait 8\nscreen\nclick continueButton\nspeed 4\nwait 8\nspeed 1\n";
    }

    const string Leaderboard = "click LeaderboardsButton\nwait 3\nscreen\ncall MenuStateController.OnBackButtonPressed\nwait 2\n";

    /// <summary>A leaderboard row's name and time (the rows' names are listed before their times, in rank order).</summary>
    static void Row(string screen, int rank, string name, string time)
    {
        string[] t = time.Split(':', '.');
        Assert.Contains("leaderboards/itemRoot/itemPrefab(Clone)/nameText: " + rank + ". " + name + "\n", screen);
        Assert.Contains("leaderboards/itemRoot/itemPrefab(Clone)/timeText: " + t[0] + "<size=18>:</size>" + t[1] + "<size=18>.</size>" + t[2] + "\n", screen);
    }

    [Fact]
    public void ATimeTrialPostsItsTimeAndRunRacesTheBestGhostKeepsTheBestTimeAndTheLeaderboardRanksBothPlayers()
    {
        string alice = Device("Alice");
        string output = PlayerRun.Play(alice, ToTimeTrial + TimeTrial("") + Leaderboard + TimeTrial(Drive(4)) + TimeTrial("") + "screen\n" + Leaderboard + "quit\n");
        string[] screens = output.Split("> screen");
        Assert.Contains("GameManager: TIMETRIAL on track01 with 2.Datsun", output);
        Assert.Contains("Race/placementRoot/placementText: 1:19.338", screens[1]);
        Assert.Contains("Race/placementRoot/personalBest: New world record", screens[1]);
        Row(screens[2], 1, "Alice", "1:19.338");
        // The second run races the first as a ghost; the third, slower run races the new best (which laps as it did) and changes nothing.
        Assert.Contains("loaded ghost: dt: 0.1 count: 794", screens[2]);
        Assert.Contains("Race/placementRoot/placementText: 0:53.441", screens[3]);
        Assert.Contains("Race/placementRoot/personalBest: New world record", screens[3]);
        Assert.Contains("loaded ghost: dt: 0.1 count: 535", screens[3]);
        Assert.Matches(@"Total time \(lap: 2\) for Ghost Alice \(Ghost Alice\): 53\.[45]", screens[3]);
        Assert.Contains("Race/placementRoot/placementText: 1:19.338", screens[4]);
        Assert.DoesNotContain("personalBest", screens[4]);
        Assert.Contains("MenuState/timeTrial/SelectedTrack/personalBest: 0:53.441", screens[5]);
        Row(screens[6], 1, "Alice", "0:53.441");
        Assert.DoesNotContain("2. ", screens[6]);

        // Another device against the same server: its slower time ranks second, and its friends list holds only itself.
        string bob = Device("Bob");
        foreach (string f in Directory.GetFiles(Path.Combine(alice, "server")))
        {
            Directory.CreateDirectory(Path.Combine(bob, "server"));
            File.Copy(f, Path.Combine(bob, "server", Path.GetFileName(f)));
        }
        output = PlayerRun.Play(bob, ToTimeTrial + TimeTrial("") + "click LeaderboardsButton\nwait 3\nscreen\n"
            + "click dropDownFilter\nclick DropDownItem(Clone)/button 3\nwait 3\nscreen\nquit\n");
        screens = output.Split("> screen");
        Assert.Contains("loaded ghost: dt: 0.1 count: 535", screens[0]);
        Assert.Contains("Race/placementRoot/personalBest: Personal best", screens[1]);
        Row(screens[2], 1, "Alice", "0:53.441");
        Row(screens[2], 2, "Bob", "1:19.338");
        Assert.True(screens[2].IndexOf("1. Alice") < screens[2].IndexOf("2. Bob") && screens[2].IndexOf(">53<") < screens[2].IndexOf(">19<"));
        Assert.Contains("dropDownFilter/selectedText: Friends", screens[3]);
        Row(screens[3], 1, "Bob", "1:19.338");
        Assert.DoesNotContain("Alice", screens[3]);
    }

    [Fact]
    public void ACareerRaceGivesStarsByPlaceAndACrownForEachGhostBeatenWithTheirChestsAndOpensTheNextTrack()
    {
        string data = Device("Carol");
        const string claim = "click SkipButton\nwait 10\nclick ExitButtonObject\nwait 6\n";
        string output = PlayerRun.Play(data, ToMenu + "click CareerButton\nwait 2\nscreen\nclick CareerButton(Clone)\nwait 2\nscreen\n"
            + "click RaceButton\nuntil GO! 30\nspeed 8\n" + Drive(4) + "until You placed 60\nwait 8\nscreen\nclick continueButton\nspeed 4\nwait 8\n"
            + claim + claim + claim + claim + "speed 1\nwait 3\nscreen\ncall MenuStateController.OnBackButtonPressed\nwait 3\nscreen\nquit\n");
        string[] screens = output.Split("> screen");
        const string tiles = "MenuState/careerMenu/content/CareerSeason(Clone)/CareerButtons/CareerButton(Clone)";
        Assert.Contains("CareerSeasonBar(Clone)/Stats/text: <color=yellow>0</color><size=24>/18</size>", screens[1]);
        Assert.Contains(tiles + "/levelName: Harbour", screens[1]);
        Assert.Contains(tiles + " [button]\n" + tiles + " [button, disabled]\n" + tiles + " [button, disabled]", screens[1]);
        // The track page: its three crown ghosts' times, slowest first.
        Assert.Contains("careerPage/GhostTime1: 1:19.338\nMenuState/careerPage/GhostTime2: 0:51.460\nMenuState/careerPage/GhostTime3: 0:40.160", screens[2]);
        Assert.Contains("GameManager: CUP_TRACK on track01 with 2.Datsun", output);
        Assert.Equal(3, Regex.Matches(output, "loaded ghost").Count);
        // Three racers: a place of 1 to 3 gives 3 to 1 stars; 53.441 s beats the bronze ghost only.
        int place = int.Parse(Regex.Match(screens[3], @"placementText: (\d)").Groups[1].Value);
        Assert.InRange(place, 1, 3);
        Assert.Contains("Total time (lap: 2) for Carol (Carol): 53.44", output);
        int stars = 4 - place, medals = stars + 1;
        // The rewards go back to the career map, where the next track is open.
        Assert.Contains("menu: CAREER", screens[4]);
        Assert.Contains("CareerSeasonBar(Clone)/Stats/text: <color=yellow>" + stars + "</color>", screens[4]);
        Assert.Contains("CareerSeasonBar(Clone)/Stats/crownText: <color=yellow>1</color>", screens[4]);
        Assert.Contains(tiles + " [button]\n" + tiles + " [button]\n" + tiles + " [button, disabled]", screens[4]);

        // One chest a medal: the track's chest (100 coins), then the sacks (50, 50 + 1 diamond, 100 coins), all claimed.
        var economy = Economy(data);
        Assert.Equal(medals, economy.GetProperty("careerLevelInfo")[0].GetInt32());
        Assert.Equal(0, economy.GetProperty("chests").GetArrayLength());
        int coins = 1000 + new[] { 100, 50, 50, 100 }.Take(medals).Sum();
        Assert.Equal(coins, economy.GetProperty("coins").GetInt32());
        Assert.Contains("topBar/Coins/currencyText: " + coins, screens[5]);
        Assert.Equal(100 + (medals >= 3 ? 1 : 0), economy.GetProperty("diamonds").GetInt32());
    }

    [Fact]
    public void TheGarageGivesTheCareerRewardCarAPartForEachTrackClearedInARow()
    {
        var economy = new
        {
            coins = 1000,
            xp = new { level = 2, totalXP = 300, totalXPToday = 0 },
            careerLevelInfo = new[] { 1, 1, 1, 1, 0, 0 },
            cars = new Dictionary<string, object> { { "2.Datsun", new { upgradePrices = new int[5], parts = new[] { true, true, true, true, true } } } },
        };
        var strings = new Dictionary<string, string>
        {
            { "ss_playerarchiving", JsonSerializer.Serialize(new { player = new { username = "Erin", economy } }) },
            { "cloudprefs", JsonSerializer.Serialize(Enumerable.Range(0, 4).ToDictionary(i => "career_track" + i + "_stars", i => 1)) },
        };
        string data = PlayerRun.NewDataFolder(JsonSerializer.Serialize(new { strings }));
        string output = PlayerRun.Play(data, ToMenu + "call MainMenuController.OnGarageButton\nwait 3\nclick NextButton\nwait 2\nscreen\nquit\n");
        // Four tracks cleared from the first: the reward track's car (Lancia) has its engine, transmission and exhaust.
        Assert.Contains("garage/header/carName: Lancia", output);
        Assert.Contains("partText: Parts gained: 3/5", output);
        Assert.Equal("[true,true,true,false,false]", Economy(data).GetProperty("cars").GetProperty("Lancia").GetProperty("parts").GetRawText().Replace(" ", ""));
    }

    /// <summary>The day's challenge from the shared table (a row a day, by days since 2000), as DAILY_CHALLENGE shows it.</summary>
    static readonly string[][] Challenges = { new[] { "Harbour", "1:30.000" }, new[] { "Canyon", "2:20.000" }, new[] { "Snowfield", "1:45.000" } };

    [Fact]
    public void TheDailyChallengeShowsTodaysTrackAndTimeLeftAndFinishingItInTimeGivesItsChestAndXpAndMarksItDone()
    {
        string data = Device("Dave");
        string output = PlayerRun.Play(data, ToMenu + "screen\nclick DailyChallengeButton\nwait 3\nscreen\nclick StartRaceButton\nuntil GO! 30\nspeed 8\n"
            + "until Your time 300\nwait 8\nscreen\nclick continueButton\nspeed 4\nwait 8\nclick SkipButton\nwait 12\nscreen\nclick ExitButtonObject\nwait 10\n"
            + "speed 1\nwait 2\nscreen\ncall MenuStateController.OnBackButtonPressed\nwait 3\nscreen\nquit\n");
        string[] screens = output.Split("> screen");
        var today = Challenges[(int)(DateTime.UtcNow - new DateTime(2000, 1, 1)).TotalDays % 3];
        Assert.Matches(@"mainMenu/DailyChallengeButton/NextChallengeText: Time left:\n\d+:\d\d:\d\d", screens[1]);
        Assert.Contains("dailyChallenge/targetTime: " + today[1], screens[2]);
        Assert.Contains("dailyChallenge/levelButton/FriendlyName: " + today[0], screens[2]);
        Assert.Contains("Race/placementRoot/titleText: Your time", screens[3]);
        Assert.DoesNotContain("Challenge failed", screens[3]);
        Assert.Contains("UI/hud/Info/Frame/Position: 1/1", screens[3]);
        Assert.Contains("ChestOpen/titleText: Daily challenge reward", screens[4]);
        Assert.Contains("menu: DAILY_CHALLENGE", screens[5]);
        Assert.Matches(@"mainMenu/DailyChallengeButton/NextChallengeText: Next challenge in:\n\d+:\d\d:\d\d", screens[6]);

        var economy = Economy(data);
        Assert.Equal(DateTime.UtcNow.ToString("yyyyMMdd"), economy.GetProperty("latestDailyChallengeInfo").GetString());
        Assert.Equal(400, economy.GetProperty("xp").GetProperty("totalXP").GetInt32());
        Assert.Equal(0, economy.GetProperty("chests").GetArrayLength());
        Assert.True(economy.GetProperty("coins").GetInt32() > 1000);
    }

    // ---- the rules, on the game's own classes ----

    static economy NewEconomy(object value)
    {
        Application.persistentDataPath = PlayerRun.NewDataFolder();
        var cache = Singleton<NetCacheDataManager>.Instance;
        cache.playerInfo.initWithJsonObject(SimpleJson.SimpleJson.DeserializeObject<JsonObject>(JsonSerializer.Serialize(new { economy = value })));
        return cache.getEconomy();
    }

    /// <summary>The player finishes a career race (show id 0: track01, crown ghosts 40.161, 51.461, 79.339 s) in time, behind racers with these times.</summary>
    static void FinishCareerRace(int showId, float time, params float[] others)
    {
        MyPlayer.Me = new MyPlayer(MyPlayer.Type.PLAYER);
        var racers = others.Select((t, i) => new MyPlayer(MyPlayer.Type.BOT) { ID = -(i + 1) }).Prepend(MyPlayer.Me).ToList();
        // A results helper another test destroyed no longer hears the times: a live one, as in a race.
        var results = ResultsHelper.Instance != null ? ResultsHelper.Instance : new GameObject("Results").AddComponent<ResultsHelper>();
        results.Results.Clear();
        foreach (MyPlayer racer in racers) results.Results.Add(new ResultsHelper.Item(racer));
        for (int i = 0; i < racers.Count; i++) racers[i].TotalTime = i == 0 ? time : others[i - 1];
        TrackDef track = LevelManager.Instance.GetTrackByShowId(showId);
        GameManager.currentCupTrack = track;
        GameManager.GlobalSettings.Ghosts = track.crownGhosts.Select(GhostViewer.GetGhostFromText).ToArray();
        (Race.Instance != null ? Race.Instance : new GameObject("Race").AddComponent<Race>()).FinishCareerRace();
    }

    [Fact]
    public void CareerStarsAndCrownsKeepTheirBestAndOnlyNewMedalsGiveChestsWhileAPlaceOutOfTheMedalsGivesNone()
    {
        var econ = NewEconomy(new { coins = 0 });
        Shared("careerChestsNew01", new[] { new { coins = 100 }, new { coins = 150 } });
        Shared("careerSpecialChestsNew01", Enumerable.Range(1, 5).Select(i => new { coins = i }).ToArray());
        var manager = new GameObject("GameManager");
        manager.SetActive(false);
        GameManager.Instance = manager.AddComponent<GameManager>();
        var levels = LevelManager.Instance;
        foreach (string key in new[] { "career_track0_stars", "career_track0_crowns", "career_track1_stars", "career_track4_stars" }) CloudPlayerPrefs.Instance.SetInt(key, 0);
        TrackDef second = levels.GetTrackByShowId(1), third = levels.GetTrackByShowId(2);
        Assert.True(levels.IsTrackLocked(second));
        bool madeResults = ResultsHelper.Instance == null, madeRace = Race.Instance == null;

        // Third of three, beating the bronze ghost: one star, one crown, the track's chest and the first sack; the next track opens.
        FinishCareerRace(0, 60f, 50f, 55f);
        Assert.Equal(1, levels.GetTrackStars(0));
        Assert.Equal(1, levels.GetTrackCrowns(0));
        Assert.Equal(new[] { "career_chest:100", "career_sack:1" }, econ.chests.Select(c => c.source + ":" + c.coins));
        Assert.Equal(2, econ.careerLevelInfo[0]);
        Assert.False(levels.IsTrackLocked(second));
        Assert.True(levels.IsTrackLocked(third));

        // Second, beating two ghosts: four medals, so only the second and third sacks are new.
        FinishCareerRace(0, 45f, 44f, 50f);
        Assert.Equal(2, levels.GetTrackStars(0));
        Assert.Equal(2, levels.GetTrackCrowns(0));
        Assert.Equal(new[] { 100, 1, 2, 3 }, econ.chests.Select(c => c.coins));
        Assert.Equal(4, econ.careerLevelInfo[0]);

        // Third again, and fourth of four: the stars, crowns, rating and chests stay.
        FinishCareerRace(0, 60f, 50f, 55f);
        FinishCareerRace(0, 30f, 20f, 25f, 28f);
        Assert.Equal(2, levels.GetTrackStars(0));
        Assert.Equal(3, levels.GetTrackCrowns(0));
        Assert.Equal(4, econ.chests.Count);
        Assert.Equal(4, econ.careerLevelInfo[0]);

        // The reward car's track (show id 4) counts a win alone, with three stars whatever the ghosts.
        FinishCareerRace(4, 60f, 50f, 55f);
        Assert.Equal(0, levels.GetTrackStars(4));
        FinishCareerRace(4, 200f, 250f, 260f);
        Assert.Equal(3, levels.GetTrackStars(4));
        // What this test made goes: a results helper left behind would hear the next test's race start.
        if (madeResults) UnityEngine.Object.DestroyImmediate(ResultsHelper.Instance.gameObject);
        if (madeRace) UnityEngine.Object.DestroyImmediate(Race.Instance.gameObject);
        UnityEngine.Object.DestroyImmediate(manager);
    }

    [Fact]
    public void TheDailyChallengeGivesItsChestAndXpOnceADayAndOnlyForATimeWithinTheTarget()
    {
        var econ = NewEconomy(new { coins = 0, xp = new { level = 2, totalXP = 300, totalXPToday = 0 } });
        Shared("dailyChallenges", new Dictionary<string, object> { { "1", new { level = "track01", car = "2.Datsun", targetTime = 90 } } });
        Shared("experienceLevels", new[] { 220, 370, 560 });
        Shared("ChestRandomizationManager", new { goldChest = new { goldMin = 300, goldMax = 300 } });
        if (LocalDataManager.Instance == null) new GameObject("LocalDataManager").AddComponent<LocalDataManager>();
        var infoc = new GameObject("InfocNativeUtil");
        infoc.AddComponent<InfocNativeUtil>();
        MyPlayer.Me = new MyPlayer(MyPlayer.Type.PLAYER);
        bool Completed(Backend.JsonResponse r) => r.json.GetJson("economy").GetBool("dailyChallengeCompleted", false);

        Assert.False(Completed(Command("dailychallenge", new { time = 90.5f })));
        Assert.Empty(econ.chests);
        var today = Command("/challenge/daily", new { }).json;
        Assert.Equal("track01", today.GetString("level"));
        Assert.False(today.GetBool("completed"));

        Assert.True(Completed(Command("dailychallenge", new { time = 89.5f })));
        Assert.Equal("dailychallenge:300", string.Join(",", econ.chests.Select(c => c.source + ":" + c.coins)));
        Assert.Equal(400, Convert.ToInt32(econ.xp["totalXP"]));
        Assert.True(Command("/challenge/daily", new { }).json.GetBool("completed"));

        Assert.False(Completed(Command("dailychallenge", new { time = 60f })));
        Assert.Single(econ.chests);
        Assert.Equal(400, Convert.ToInt32(econ.xp["totalXP"]));

        // Beaten on an earlier day, it is open again.
        econ.latestDailyChallengeDate = "20000101";
        Assert.True(Completed(Command("dailychallenge", new { time = 60f })));
        Assert.Equal(2, econ.chests.Count);
        UnityEngine.Object.DestroyImmediate(infoc);
    }
}
