using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Multiplayer from the start: two devices race each other online, a lone player races the bots, and the rules they rest on (the rank change, the disconnect penalty).</summary>
public class MultiplayerTests
{
    const string ToMulti = "wait 15\ncall SplashMenuController.OnPlayButton\nwait 3\nclick MULTI/button\nwait 2\n";

    /// <summary>A returning player's device whose save holds a name (or none, the default), a rank and the free disconnects left this week; trained players get the menu's name check.</summary>
    internal static string Device(string name, int rank, bool trained = false, int freeDisconnects = 0)
    {
        var economy = new Dictionary<string, object>
        {
            { "coins", 5000 }, { "diamonds", 100 }, { "rank", rank },
            { "xp", new { level = 2, totalXP = 300, totalXPToday = 0 } },
            { "cars", new Dictionary<string, object> { { "2.Datsun", new { upgradePrices = new int[5], parts = new[] { true, true, true, true, true } } } } },
            { "freeDisconnects", new { lastUpdate = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), lastValue = freeDisconnects } },
        };
        var player = new Dictionary<string, object> { { "economy", economy }, { "rank", rank } };
        if (name != null) player["username"] = name;
        string save = JsonSerializer.Serialize(new { player });
        return PlayerRun.NewDataFolder(JsonSerializer.Serialize(new { ints = new { finishTrainScene = trained ? 1 : 0 }, strings = new { ss_playerarchiving = save } }));
    }

    /// <summary>The server's matchmaking settings for a try: the track, the grid's front row first, and how long a player waits before the bots come.</summary>
    static void Matchmaking(string serverData, int botWait)
    {
        Directory.CreateDirectory(serverData);
        File.WriteAllText(Path.Combine(serverData, "matchmaking.json"), "{\"botWaitSeconds\":" + botWait + ",\"bots\":3,\"scenes\":[\"track01\"],\"spawnOrder\":[0,1,2,3,4,5,6,7],"
            + "\"botNames\":[\"Viper\",\"Nova\",\"Blaze\"],\"rankWin\":30,\"rankLoss\":-20}");
    }

    static JsonNode Account(string serverData, string name)
    {
        return JsonNode.Parse(File.ReadAllText(Path.Combine(serverData, "accounts.json")))["accounts"].AsArray().First(a => (string)a["player"]["username"] == name)["player"];
    }

    static int SavedRank(string data)
    {
        var prefs = JsonNode.Parse(File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")));
        return (int)JsonNode.Parse((string)prefs["strings"]["ss_playerarchiving"])["player"]["economy"]["rank"];
    }

    /// <summary>The place of a car in a screen: "car NAME (TYPE): x, z".</summary>
    static string CarAt(string screen, string name)
    {
        return Regex.Match(screen, "car " + name + @" \(ONLINE\): (\S+, \S+)").Groups[1].Value;
    }

    /// <summary>The touches round track01 (RaceTests.Drive), with a screen after the first and third bends.</summary>
    static string Drive()
    {
        var s = new StringBuilder("wait 5.25\n");
        for (int b = 0; b < 6; b++)
        {
            for (int p = 0; p < 8; p++) s.Append("hold right 0.21\nwait 0.73\n");
            s.Append("wait 5.7\n");
            if (b == 0 || b == 2) s.Append("screen\n");
        }
        return s.ToString();
    }

    [Fact]
    public void TwoDevicesMeetInOneRoomRaceEachOtherThroughTheRelayAndTheWinnerGainsRankTheLoserLoses()
    {
        string serverData = PlayerRun.NewDataFolder();
        Matchmaking(serverData, 30);
        string alice = Device("Alice", 400), bob = Device("Bob", 450);
        string script = ToMulti + "click FindMatchButton\nuntil GO! 90\nscreen\n" + Drive()
            + "wait 30\nscreen\nclick continueButton\nwait 8\nscreen\nclick TopPlayersButton\nwait 2\nscreen\nquit\n";
        var (a, b) = PlayerRun.PlayTogether(serverData, alice, script, bob, script);
        foreach (string output in new[] { a, b })
        {
            Assert.Contains("GameManager: RACINGLEAGUE on track01", output);
            Assert.Contains("roomId = m1", output);
            Assert.Contains("Race/startStripe/countDown: GO!", output);
        }
        string[] sa = a.Split("> screen"), sb = b.Split("> screen");
        // Each sees the other's car where the relay puts it, moving on.
        Assert.Matches(@"\S", CarAt(sa[2], "Bob"));
        Assert.NotEqual(CarAt(sa[2], "Bob"), CarAt(sa[3], "Bob"));
        Assert.Matches(@"\S", CarAt(sb[2], "Alice"));
        Assert.NotEqual(CarAt(sb[2], "Alice"), CarAt(sb[3], "Alice"));
        // Both finished; both results list both in the same order by time.
        var standings = new Regex(@"UI/ResultsMulti/standings: 1\. (\w+)  \d:\d\d\.\d\d\d\n2\. (\w+)  \d:\d\d\.\d\d\d");
        Match ra = standings.Match(sa[4]), rb = standings.Match(sb[4]);
        Assert.True(ra.Success && rb.Success, sa[4] + sb[4]);
        Assert.Equal(ra.Value, rb.Value);
        string winner = ra.Groups[1].Value, loser = ra.Groups[2].Value;
        var start = new Dictionary<string, int> { { "Alice", 400 }, { "Bob", 450 } };
        int won = start[winner] + 30, lost = start[loser] - 20;
        Assert.Equal(won, (int)Account(serverData, winner)["rank"]);
        Assert.Equal(lost, (int)Account(serverData, loser)["rank"]);
        Assert.Equal(won, SavedRank(winner == "Alice" ? alice : bob));
        Assert.Equal(lost, SavedRank(loser == "Alice" ? alice : bob));
        // Back in MULTI and in TOP_PLAYERS the silver league shows each one's new trophies.
        string Progress(int rank) => "leagueName: SILVER LEAGUE\n" + ".*trophyRange: 300 - 599\n.*nextLeagueProgress: " + (rank - 300) * 100 / 300 + "%";
        Assert.Matches(Progress(winner == "Alice" ? won : lost), sa[5]);
        Assert.Matches(Progress(winner == "Bob" ? won : lost), sb[5]);
        Assert.Contains("menu: TOP_PLAYERS", sa[6]);
        Assert.Matches(Progress(winner == "Alice" ? won : lost), sa[6]);
    }

    [Fact]
    public void LeavingARankedRaceWithFreeDisconnectsLeftCostsNoTrophiesAndUsesOne()
    {
        string data = Device("Carol", 400, freeDisconnects: 2);
        Matchmaking(Path.Combine(data, "server"), 3);
        string output = PlayerRun.Play(data, ToMulti + "click FindMatchButton\nuntil GO! 60\nwait 3\nclick PauseButton\nclick ExitButton\nwait 8\nscreen\nquit\n");
        Assert.Contains("GameManager: RACINGLEAGUE on track01", output);
        Assert.Contains("nextLeagueProgress: 33%", output.Split("> screen")[1]);
        Assert.Equal(400, SavedRank(data));
        Assert.Equal(400, (int)Account(Path.Combine(data, "server"), "Carol")["rank"]);
        // The backend took one of the two, and the save (the next start's economy) keeps the one left.
        var prefs = JsonNode.Parse(File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")));
        Assert.Equal(1, (int)JsonNode.Parse((string)prefs["strings"]["ss_playerarchiving"])["player"]["economy"]["freeDisconnects"]["lastValue"]);
        Assert.Equal(1, (int)Account(Path.Combine(data, "server"), "Carol")["economy"]["freeDisconnects"]["lastValue"]);
    }

    [Fact]
    public void ANameIsCheckedBeforeMatchmakingALonePlayerRacesTheBotsAndLeavingTheRankedRaceCostsThePenalty()
    {
        string data = Device(null, 400, trained: true);
        Matchmaking(Path.Combine(data, "server"), 3);
        string output = PlayerRun.Play(data, ToMulti + "click FindMatchButton\nwait 2\nscreen\n"
            + "type inputFieldName Bob\nclick YesButton\nwait 1\nscreen\nclick YesButton\nwait 1\n"
            + "type inputFieldName Shithead\nclick YesButton\nwait 1\nscreen\nclick YesButton\nwait 1\n"
            + "type inputFieldName Carol\nclick YesButton\nwait 3\nscreen\nuntil GO! 60\nscreen\n"
            + "wait 3\nclick PauseButton\nclick ExitButton\nwait 8\nscreen\nquit\n");
        string[] screens = output.Split("> screen");
        Assert.Contains("PopupController/popupHeader: Player name", screens[1]);
        foreach (string refused in new[] { screens[2], screens[3] })
            Assert.Contains("PopupController/plainMessage: This name can't be used: it must be longer than 3 letters and polite.", refused);
        Assert.Contains("menu: MATCHMAKING", screens[4]);
        Assert.Contains("car Carol (PLAYER)", screens[5]);
        Assert.Equal(3, Regex.Matches(screens[5], @"car (Viper|Nova|Blaze) \(AI\)").Count);
        Assert.Contains("UI/hud/Info/Frame/Position: 1/4", screens[5]);
        // Left before the result, in the silver league with no free disconnects: the game's popup and 30 trophies less.
        Assert.Contains("PopupController/plainMessage: Disconnected from the server.", screens[6]);
        Assert.Contains("menu: MULTI", screens[6]);
        Assert.Contains("nextLeagueProgress: 23%", screens[6]);
        Assert.Equal(370, SavedRank(data));
        Assert.Equal(370, (int)Account(Path.Combine(data, "server"), "Carol")["rank"]);
    }
}
