using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading.Tasks;
using CyvaVik;
using Xunit;

/// <summary>Friends between two devices against one server stand-in, and the social platform's frames and messages they rest on.</summary>
public class FriendTests
{
    const string ToFriends = "wait 15\ncall SplashMenuController.OnPlayButton\nwait 3\nclick FRIEND/button\nwait 2\n";
    const string Rows = "friendScrollFriends/content/ScrollItemPrefab(Clone)/";

    /// <summary>A returning player's device whose save names the player.</summary>
    static string Device(string name)
    {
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
            await Task.Delay(2000);
            string bob = PlayerRun.Play(b, ToFriends + "click applicationButton\nuntil Alice 90\nscreen\nclick yesButton\nwait 2\nclick closeButton\n"
                + "until Online 30\nscreen\nwait 3\nquit\n", false);
            string[] seen = (await alice).Split("> screen");
            Assert.Contains("friendScrollSearch/searchTips: No player found.", seen[1]);
            Assert.Contains("friendScrollSearch/content/ScrollItemPrefab(Clone)/nameText: Bob", seen[2]);
            Assert.Contains(Rows + "nameText: Bob", seen[3]);
            Assert.Contains(Rows + "statusText: Online", seen[3]);
            Assert.Contains(Rows + "statusText: Offline", seen[4]);
            string[] bobSaw = bob.Split("> screen");
            Assert.Contains("friendScrollApplication/content/ScrollItemPrefab(Clone)/nameText: Alice", bobSaw[1]);
            Assert.Contains(Rows + "nameText: Alice", bobSaw[2]);
            Assert.Contains(Rows + "statusText: Online", bobSaw[2]);
        }
        finally
        {
            if (server != null) server.Stop();
        }
    }

    const int Activity = 0x100000, Concern = 0x100002, Custom = 0x100006, StatusChange = 0x100001, CustomDown = 0x100003;

    static void Send(NetworkStream s, int cmd, params object[] body)
    {
        byte[] packet = SocialClient.Frame(cmd, 1, BytesUtil.ToBytes(body));
        s.Write(packet, 0, packet.Length);
    }

    static NetworkStream Online(int port, int player)
    {
        var s = new TcpClient("127.0.0.1", port).GetStream();
        Send(s, Activity, player, 1001);
        return s;
    }

    [Fact]
    public void TheFrameHoldsItsHeaderBodyAndTailAndACustomMessageGoesOnlyToThePlayerItNames()
    {
        Assert.Equal(new byte[] { 0x4C, 0x50, 0x4D, 0x43, 2, 0, 0, 0, 6, 0, 0x10, 0, 1, 0, 0, 0, 1, 0, 0, 0, 9, 0, 0, 0, 7, 8, 0x43, 0x4D, 0x50, 0x4C },
            SocialClient.Frame(Custom, 9, new byte[] { 7, 8 }));
        int cmd;
        byte[] body;
        byte[] badTail = SocialClient.Frame(Custom, 9, new byte[] { 7, 8 });
        badTail[badTail.Length - 1] = 0;
        Assert.False(SocialClient.ReadFrame(new MemoryStream(badTail), out cmd, out body));

        var platform = new StandInServer.SocialServer(new StandInServer.Accounts(Path.Combine(PlayerRun.NewDataFolder(), "accounts.json"))).Start(0);
        var a = Online(platform.Port, 802);
        var b = Online(platform.Port, 803);
        var c = Online(platform.Port, 804);
        // a follows b and c until the platform has both online.
        do
        {
            Send(a, Concern, 803, 804);
            Assert.True(SocialClient.ReadFrame(a, out cmd, out body));
            Assert.Equal(StatusChange, cmd);
        }
        while (!body.SequenceEqual(BytesUtil.ToBytes(803, 1001, 804, 1001)));

        Send(a, Custom, 803, 2, "to b");
        Send(a, Custom, 804, 2, "to c");
        Assert.True(SocialClient.ReadFrame(b, out cmd, out body));
        Assert.Equal(CustomDown, cmd);
        Assert.Equal(BytesUtil.ToBytes(803, 2, "to b"), body);
        Assert.True(SocialClient.ReadFrame(c, out cmd, out body));
        Assert.Equal(BytesUtil.ToBytes(804, 2, "to c"), body);
    }

    [Fact]
    public void AnInviterRefusedIsIgnoredUntilTheWindowEndsOrTheRefusalIsTakenBack()
    {
        var cache = new SocialRefuseInviteCache();
        cache.ReadCache();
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
