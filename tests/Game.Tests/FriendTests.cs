/*
 * Plays two devices, Alice and Bob, against one local server to check a friend request from the
 * name search through acceptance to online and offline status, then checks the refused-invite
 * cache directly. Each device is a fresh data folder whose save names its player, and the server
 * keeps its data under Alice's folder. Both scripts run at once, Alice's on a worker task and
 * Bob's on the test thread. Each run's output is split on "> screen", so part n holds what follows
 * the nth screen command.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

/// <summary>Friends between two devices against one server stand-in, and the refused invites' cache.</summary>
public class FriendTests
{
    /// <summary>
    /// Shared script start: wait out the splash, press Play, then open the friends menu.
    /// </summary>
    const string ToFriends = "wait 15\ncall SplashMenuController.OnPlayButton\nwait 3\nclick FRIEND/button\nwait 2\n";
    const string Rows = "friendScrollFriends/content/ScrollItemPrefab(Clone)/";

    /// <summary>A returning player's device whose save names the player.</summary>
    static string Device(string name)
    {
        // The save has XP and one fully built car, so each player starts as a returning player.
        var economy = new { xp = new { level = 2, totalXP = 300, totalXPToday = 0 },
            cars = new Dictionary<string, object> { { "2.Datsun", new { upgradePrices = new int[5], parts = new[] { true, true, true, true, true } } } } };
        string save = JsonSerializer.Serialize(new { player = new { username = name, economy } });
        return PlayerRun.NewDataFolder(JsonSerializer.Serialize(new { strings = new Dictionary<string, string> { { "ss_playerarchiving", save } } }));
    }

    [Fact]
    public async Task APlayerFoundByNameAcceptsTheRequestThenEachSeesTheOtherOnlineAndAliceSeesBobLeave()
    {
        string a = Device("Alice"), b = Device("Bob");
        var server = GamePlayer.ServerProcess.EnsureRunning(GamePlayer.Game.RepoRoot, Path.Combine(a, "server"));
        try
        {
            var alice = Task.Run(() => PlayerRun.Play(a, ToFriends + "click searchTabButton\nwait 2\ntype searchInput Nobody\nclick searchButton\nwait 1\nscreen\n"
                + "wait 3\ntype searchInput Bob\nclick searchButton\nwait 2\nscreen\nclick addButton\nwait 1\nclick okButton\nwait 1\n"
                + "click friendTabButton\nuntil Online 90\nscreen\nuntil Offline 90\nscreen\nquit\n", false));
            // Gives Alice's run a head start. Bob's Play then blocks this thread until his script
            // quits, and only after that is Alice's task awaited.
            await Task.Delay(2000);
            string bob = PlayerRun.Play(b, ToFriends + "click applicationButton\nuntil Alice 90\nscreen\nclick yesButton\nwait 2\nclick closeButton\n"
                + "until Online 30\nscreen\nwait 3\nquit\n", false);
            // Alice's screens are: 1 after searching for Nobody, 2 after finding Bob, 3 once Bob
            // shows Online, and 4 once he shows Offline after his run has quit.
            string[] seen = (await alice).Split("> screen");
            Assert.Contains("friendScrollSearch/searchTips: No player found.", seen[1]);
            Assert.Contains("friendScrollSearch/content/ScrollItemPrefab(Clone)/nameText: Bob", seen[2]);
            Assert.Contains(Rows + "nameText: Bob", seen[3]);
            Assert.Contains(Rows + "statusText: Online", seen[3]);
            Assert.Contains(Rows + "statusText: Offline", seen[4]);
            // Bob's screens are: 1 when Alice's request is listed, and 2 after accepting it, once
            // Alice shows Online.
            string[] bobSaw = bob.Split("> screen");
            Assert.Contains("friendScrollApplication/content/ScrollItemPrefab(Clone)/nameText: Alice", bobSaw[1]);
            Assert.Contains(Rows + "nameText: Alice", bobSaw[2]);
            Assert.Contains(Rows + "statusText: Online", bobSaw[2]);
        }
        finally
        {
            // EnsureRunning may hand back null, so Stop is called only when there is a server.
            if (server != null) server.Stop();
        }
    }

    [Fact]
    public void AnInviterRefusedIsIgnoredUntilTheWindowEndsOrTheRefusalIsTakenBack()
    {
        var cache = new SocialRefuseInviteCache();
        cache.ReadCache();
        // Player 7 gets a window of 5 and player 9 a negative one, which already counts as over;
        // player 8 was never added.
        cache.AddPlayerInRefuseInvite(7, 5f);
        cache.AddPlayerInRefuseInvite(9, -1f);
        Assert.True(cache.IsPlayerInRefuseTime(7));
        Assert.False(cache.IsPlayerInRefuseTime(8));
        Assert.False(cache.IsPlayerInRefuseTime(9));

        // The refusal is kept in the save: a cache read later still has it.
        var later = new SocialRefuseInviteCache();
        later.ReadCache();
        Assert.True(later.IsPlayerInRefuseTime(7));
        later.RemovePlayerFromRefuseInvite(7);
        Assert.False(later.IsPlayerInRefuseTime(7));
    }
}
