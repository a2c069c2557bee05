/*
 * Plays clan scenarios between two returning players, devices a and b, each with its own data
 * folder. Device builds such a folder with a saved name and diamonds. Server writes an accounts
 * file with both accounts and one clan, whose members and permissions each test picks, then starts
 * the server process on it; the test stops that process in finally. The chat test runs both
 * players at once, one in a background task, and they coordinate only through until commands on
 * text each one waits to see.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using GamePlayer;
using Xunit;

/// <summary>The clan and chat jobs between two players (two data folders, one server stand-in).</summary>
public class ClanTests
{
    const string ToClans = "wait 15\ncall SplashMenuController.OnPlayButton\nwait 3\nclick CLAN_MENU/button\nwait 3\n";

    /// <summary>
    /// A static constructor runs before the class is first used, so the chat port is set before any
    /// run. A server port of 8080 would put chat on 9080.
    /// </summary>
    static ClanTests()
    {
        // The chat server's port next to the game server's, unless one is set.
        if (Environment.GetEnvironmentVariable("GAME_CHAT_PORT") == null)
            Environment.SetEnvironmentVariable("GAME_CHAT_PORT", (ServerProcess.Port + 1000).ToString());
    }

    /// <summary>A returning player's device (launched before, so it keeps its device id) with its name and diamonds.</summary>
    static string Device(string device, string name, int diamonds)
    {
        var economy = new
        {
            coins = 5000, diamonds, xp = new { level = 2, totalXP = 300, totalXPToday = 0 },
            cars = new Dictionary<string, object> { { "2.Datsun", new { upgradePrices = new int[5], parts = new[] { true, true, true, true, true } } } },
        };
        // The save is a JSON string nested as a prefs string under ss_playerarchiving, next to the
        // device id under backend_device.
        string save = JsonSerializer.Serialize(new { player = new { username = name, economy } });
        return PlayerRun.NewDataFolder(JsonSerializer.Serialize(new
        {
            ints = new Dictionary<string, int> { { "first_launchv2", 0 } },
            strings = new Dictionary<string, string> { { "ss_playerarchiving", save }, { "backend_device", device } },
        }));
    }

    /// <summary>The server stand-in with Alice's and Bob's accounts and Alice's clan "Speedsters" (members: device and permissions).</summary>
    static ServerProcess Server(params (string device, int permissions)[] members)
    {
        var names = new Dictionary<string, string> { { "a", "Alice" }, { "b", "Bob" } };
        // Account ids follow the order in which the keys are enumerated, a then b, giving 2 and 3.
        // The member list below maps devices to the same two ids.
        var accounts = names.Keys.Select((d, i) => new
        {
            id = i + 2, device = d, facebook = "", social = "", token = "", banned = false, cheatReports = 0,
            prefs = new { }, friends = new int[0], invites = new int[0], messages = new int[0],
            player = new { id = i + 2, device = d, username = names[d], profile = new { }, economy = new { } },
        }).ToArray();
        // Permissions carry through to the member list: 10 shows as (Admin) and 3 shows no suffix.
        var clan = new
        {
            id = 1, name = "Speedsters", tag = "SPD", icon = new { color = "FF0000", iconID = 0 }, clanSize = 50,
            members = members.Select(m => new { player = m.device == "a" ? 2 : 3, m.permissions, joined = "2024-05-01T10:00:00Z" }).ToArray(),
        };
        string data = PlayerRun.NewDataFolder();
        // nextId and nextClanId are the first free ids after accounts 2-3 and clan 1. This folder
        // is the server's own data folder, so the file sits at its root.
        File.WriteAllText(Path.Combine(data, "accounts.json"), JsonSerializer.Serialize(new { nextId = 4, nextClanId = 2, accounts, clans = new[] { clan } }));
        return ServerProcess.EnsureRunning(Game.RepoRoot, data);
    }

    [Fact]
    public void AClanIsCreatedAtTheSharedPriceInDiamondsAndANameTheProfanityFilterCatchesIsRefused()
    {
        string output = PlayerRun.Play(Device("a", "Alice", 500), ToClans + "screen\n"
            + "type clanName Shit Racers\ntype clanTag SR\nclick CreateButton\nwait 2\nscreen\nclick YesButton\n"
            + "type clanName Speedsters\ntype clanTag SPD\nclick CreateButton\nwait 3\nscreen\nquit\n");
        string[] screens = output.Split("> screen");
        // Piece 1 is the clan menu with its price. Piece 2 is the popup for the filtered name,
        // with diamonds untouched. Piece 3 is the new clan, with 500 - 100 = 400 diamonds.
        Assert.Contains("clanMenu/notInClanContent/priceController/priceText: 100", screens[1]);
        Assert.Contains("PopupController/plainMessage: This clan name or tag is not allowed.", screens[2]);
        Assert.Contains("topBar/Diamonds/currencyText: 500", screens[2]);
        Assert.Contains("PopupController/plainMessage: Clan [SPD] Speedsters created!", screens[3]);
        Assert.Contains("clanMenu/myClanContent/clanName: Speedsters", screens[3]);
        Assert.Contains("clanMenu/myClanContent/clanTag: [SPD]", screens[3]);
        Assert.Contains("topBar/Diamonds/currencyText: 400", screens[3]);
    }

    [Fact]
    public void AnotherPlayerFindsTheClanByRankAndSearchAsksToJoinAndOnceTheLeaderAcceptsBothAreMembers()
    {
        var server = Server(("a", 10));
        try
        {
            // Bob cannot pay for a clan of his own; he finds Alice's in the rank list and by search and asks to join.
            string bob = PlayerRun.Play(Device("b", "Bob", 50), ToClans + "type clanName Racers\ntype clanTag RC\nclick CreateButton\nwait 2\nscreen\nclick YesButton\n"
                + "click BrowseTab\nwait 2\nscreen\ntype searchInput speed\nclick SearchButton\nwait 2\nscreen\n"
                + "click ClanBrowseItem(Clone)\nwait 2\nscreen\nclick joinButton\nwait 2\nscreen\nclick YesButton\n"
                + "call MenuStateController.OnBackButtonPressed\nwait 2\nclick MyClanTab\nwait 2\nscreen\nquit\n", false);
            string[] b = bob.Split("> screen");
            // With 50 diamonds against the 100 price, the first create is refused before the
            // browsing starts.
            Assert.Contains("PopupController/plainMessage: Not enough diamonds.", b[1]);
            Assert.Contains("ClanBrowseItem(Clone)/nameText: [SPD] Speedsters", b[2]);
            Assert.Contains("ClanBrowseItem(Clone)/memberCount: Members: 1 / 50", b[2]);
            Assert.Contains("ClanBrowseItem(Clone)/nameText: [SPD] Speedsters", b[3]);
            Assert.Contains("clanProfileMenu/memberText: Members: 1 / 50", b[4]);
            Assert.Contains("memberRoot/ClanMemberItem(Clone)/playerName: [SPD] Alice (Admin)", b[4]);
            Assert.Contains("PopupController/plainMessage: Your request to join was sent.", b[5]);
            // A request is no membership yet: Bob's own tab still offers to create a clan.
            Assert.Contains("clanMenu/notInClanContent/CreateButton [button]", b[6]);

            // This run starts only after the other player's run has quit, so the join request
            // reaches it through the server.
            string alice = PlayerRun.Play(Device("a", "Alice", 500), ToClans + "screen\nclick requestButton\nwait 3\nscreen\nclick acceptButton\nwait 2\nscreen\n"
                + "click YesButton\ncall MenuStateController.OnBackButtonPressed\nwait 2\nclick profileButton\nwait 2\nscreen\nquit\n", false);
            string[] a = alice.Split("> screen");
            Assert.Contains("myClanContent/requestButton/requestsText: Requests (1)", a[1]);
            Assert.Contains("RequestItem(Clone)/text: Bob asks to join (0", a[2]);
            Assert.Contains("PopupController/plainMessage: Bob is now a member.", a[3]);
            Assert.Contains("clanProfileMenu/memberText: Members: 2 / 50", a[4]);
            Assert.Contains("ClanMemberItem(Clone)/playerName: [SPD] Alice (Admin)", a[4]);
            Assert.Contains("ClanMemberItem(Clone)/playerName: [SPD] Bob", a[4]);
        }
        finally
        {
            if (server != null) server.Stop();
        }
    }

    [Fact]
    public async Task ClanChatReachesTheOtherMemberWithTheSendersNameAndProfanityMaskedAndAMemberWhoLeavesIsNoLongerListed()
    {
        var server = Server(("a", 10), ("b", 3));
        try
        {
            // Waits until two players are online, sends a message with a listed word, then waits
            // until one player is online before reading the member list. Each until line waits for
            // its text, with the number as its limit.
            var alice = Task.Run(() => PlayerRun.Play(Device("a", "Alice", 500), ToClans + "until Players online: 2 90\ntype chatInput hi Bob, you shit\nclick SendButton\n"
                + "until Players online: 1 120\nclick profileButton\nwait 2\nscreen\nquit\n", false));
            // Waits for the message to arrive, checks the member list, then leaves. The other
            // run's wait for one online player can only end after this run leaves or quits.
            string bob = PlayerRun.Play(Device("b", "Bob", 50), ToClans + "until Alice: 90\nscreen\nclick profileButton\nwait 2\nscreen\n"
                + "click leaveButton\nwait 1\nclick YesButton\nwait 2\nscreen\nquit\n", false);
            string[] b = bob.Split("> screen");
            Assert.Contains("myClanContent/chatController/scrollRect/contentRoot/chatText: <color=#808080>Alice: </color><color=#FFFFFF>hi Bob, you ****</color>", b[1]);
            Assert.Contains("ClanMemberItem(Clone)/playerName: [SPD] Alice (Admin)", b[2]);
            Assert.Contains("ClanMemberItem(Clone)/playerName: [SPD] Bob", b[2]);
            Assert.Contains("PopupController/plainMessage: You left the clan.", b[3]);
            // Awaited only after this run's checks, since the background run ends after this one.
            string[] a = (await alice).Split("> screen");
            Assert.Contains("clanProfileMenu/memberText: Members: 1 / 50", a[1]);
            Assert.Contains("ClanMemberItem(Clone)/playerName: [SPD] Alice (Admin)", a[1]);
            Assert.DoesNotContain("playerName: [SPD] Bob", a[1]);
        }
        finally
        {
            if (server != null) server.Stop();
        }
    }
}
