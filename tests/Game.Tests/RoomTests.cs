using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

/// <summary>Custom rooms from the start: a room with a password, its lobby, the master's start, the race and the way back; and the room server's rules (the list, the start needing everyone ready, a kick).</summary>
public class RoomTests
{
    const string ToRooms = "wait 15\ncall SplashMenuController.OnPlayButton\nwait 3\nclick MULTI/button\nwait 2\nclick CustomButton\nwait 3\n";

    [Fact]
    public void ARoomForSixIsListedWithItsOwnCountAndTakesAThirdPlayerFromTheList()
    {
        string lobby = "until Players: 3/6 90\nwait 2\nscreen\nwait 8\nquit\n";
        string join = ToRooms + "until Alice 60\nwait 1\nscreen\nclick roomPrefab(Clone)\n" + lobby;
        string[] outputs = PlayerRun.PlayTogether(PlayerRun.NewDataFolder(), (MultiplayerTests.Device("Alice", 400), ToRooms + "click CreateRoomButton\nwait 2\nclick CreateButton\n" + lobby),
            (MultiplayerTests.Device("Bob", 400), join), (MultiplayerTests.Device("Carol", 400), join));
        foreach (string output in outputs)
        {
            string[] screens = output.Split("> screen");
            Assert.Contains("customRaceLobby/playerCount: Players: 3/6", screens[screens.Length - 1]);
            foreach (string name in new[] { "Alice", "Bob", "Carol" })
                Assert.Matches("customRaceLobby/Player[0-2]/playerName: " + name + "\n", screens[screens.Length - 1]);
        }
        // B and C saw A's room for 6 in the list (with A alone, or with the other one too).
        Assert.Matches(@"itemRoot/roomPrefab\(Clone\)/players: [12]/6", outputs[1].Split("> screen")[1]);
        Assert.Matches(@"itemRoot/roomPrefab\(Clone\)/players: [12]/6", outputs[2].Split("> screen")[1]);
    }

    [Fact]
    public void ARoomWithAPasswordRefusesTheWrongOneRacesItsTrackForItsLapsWhenAllAreReadyAndComesBackToItsLobbyAndChat()
    {
        string alice = MultiplayerTests.Device("Alice", 400), bob = MultiplayerTests.Device("Bob", 400);
        string race = "until GO! 60\nscreen\n" + RaceTests.Drive(4) + "wait 30\nscreen\nclick continueButton\nwait 10\nscreen\n";
        string scriptA = ToRooms + "click CreateRoomButton\nwait 2\nclick TrackButton\nwait 1\nclick track01\nwait 1\n"
            + "click customRaceLapCount/buttonRoot/SelectionOption(Clone) 2\nclick enableButton\ntype passwordEdit secret\nclick CreateButton\n"
            + "until Bob 90\nwait 3\nscreen\nclick readyButton\n" + race + "type chatInput Hello shithead\nclick SendButton\nwait 8\nquit\n";
        string scriptB = ToRooms + "until Alice 60\nwait 1\nscreen\nclick roomPrefab(Clone)\nwait 1\ntype inputField wrong\nclick YesButton\nwait 2\nscreen\n"
            + "click YesButton\nwait 1\nclick roomPrefab(Clone)\nwait 1\ntype inputField secret\nclick YesButton\nwait 4\nscreen\nclick readyButton\n"
            + race + "until Hello 20\nscreen\nquit\n";
        var (a, b) = PlayerRun.PlayTogether(PlayerRun.NewDataFolder(), alice, scriptA, bob, scriptB);
        string[] sa = a.Split("> screen"), sb = b.Split("> screen");
        // B's list shows A's locked room; the wrong password gets the game's answer, the right one the lobby with both.
        Assert.Contains("itemRoot/roomPrefab(Clone)/friendlyName: Alice", sb[1]);
        Assert.Contains("itemRoot/roomPrefab(Clone)/players: 1/6", sb[1]);
        Assert.Contains("PopupController/popupHeader: Room locked\nPopupController/plainMessage: Enter the room's password", sb[2]);
        Assert.Contains("menu: JOIN_CREATE", sb[2]);
        foreach (string lobby in new[] { sa[1], sb[3] })
        {
            Assert.Contains("customRaceLobby/Player0/playerName: Alice", lobby);
            Assert.Contains("customRaceLobby/Player1/playerName: Bob", lobby);
            Assert.Contains("customSettingsButton/settingsText: Harbour", lobby);
            Assert.Contains("lapCount: Laps:\n<size=30>2</size>", lobby);
        }
        Assert.Contains("readyImgText: Start race", sa[1]);
        // Both race the room's track for its two laps and see the same results.
        foreach (string output in new[] { a, b })
        {
            Assert.Contains("GameManager: CUSTOMRACE on track01", output);
            Assert.Contains("UI/hud/Info/Frame/Lap: LAP 1/2", output);
        }
        var standings = new Regex(@"UI/ResultsMulti/standings: 1\. (\w+)  \d:\d\d\.\d\d\d\n2\. (\w+)  (\d:\d\d\.\d\d\d|--)");
        Match ra = standings.Match(sa[3]), rb = standings.Match(sb[5]);
        Assert.True(ra.Success && rb.Success, sa[3] + sb[5]);
        Assert.Equal(ra.Value, rb.Value);
        // Back in the room's lobby together, open for the next race; A's chat reaches B filtered.
        foreach (string back in new[] { sa[4], sb[6] })
        {
            Assert.Contains("menu: CUSTOMRACE_LOBBY", back);
            Assert.Contains("customRaceLobby/infoText: Alice\n", back);
            Assert.Contains("Players: 2/6", back);
        }
        Assert.Contains("chatText: <color=#808080>Alice: </color><color=#FFFFFF>Hello ****head</color>", sb[7]);
    }

    static readonly HttpClient Http = new HttpClient();
    static string Url { get { return Environment.GetEnvironmentVariable("GAME_SERVER_URL"); } }

    static JsonNode Post(string path, object body)
    {
        var content = new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json");
        return JsonNode.Parse(Http.PostAsync(Url + path, content).Result.Content.ReadAsStringAsync().Result);
    }

    static JsonNode Join(int user, string room)
    {
        return JsonNode.Parse(Http.GetStringAsync(Url + "/room/US/join?userId=" + user + "&roomId=" + room + "&roomName=" + room + "&password=&version=1").Result);
    }

    static ClientWebSocket Socket(long room, int user)
    {
        var ws = new ClientWebSocket();
        ws.ConnectAsync(new Uri("ws" + Url.Substring(4) + "/room/US/" + room + "/" + user + "/control"), CancellationToken.None).Wait();
        return ws;
    }

    static void Send(ClientWebSocket ws, short op, string json)
    {
        var data = BitConverter.GetBytes(op).Concat(Encoding.UTF8.GetBytes(json)).ToArray();
        ws.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Binary, true, CancellationToken.None).Wait();
        Thread.Sleep(300);
    }

    [Fact]
    public void TheRoomListShowsTheMastersRoomTheStartWaitsForEveryoneReadyAndAKickedPlayerStaysOut()
    {
        string serverData = PlayerRun.NewDataFolder();
        var server = GamePlayer.ServerProcess.EnsureRunning(GamePlayer.Game.RepoRoot, serverData);
        try
        {
            var token = new Dictionary<string, string>();
            var id = new Dictionary<string, int>();
            foreach (string name in new[] { "Ann", "Ben", "Cid" })
            {
                var login = Post("/login", new { device = "device-" + name, version = "1.0", player = new { username = name } });
                token[name] = (string)login["token"];
                id[name] = (int)login["player"]["id"];
            }
            long room = (long)Join(id["Ann"], id["Ann"] + "_1")["roomId"];
            var ann = Socket(room, id["Ann"]);
            // Only the master's metadata makes the room's entry; the list counts the players in it.
            Send(ann, 1, "{\"roomName\":\"Ann\",\"isEncrypt\":1,\"password\":\"pw\",\"turns\":2}");
            Assert.Equal(id["Ann"], (int)Join(id["Ben"], room.ToString())["masterId"]);
            var ben = Socket(room, id["Ben"]);
            Send(ben, 1, "{\"roomName\":\"Ben's\"}");
            var listed = Post("/room/list", new { token = token["Cid"], region = "us", version = "1" })["data"].AsArray().Single();
            Assert.Equal(room.ToString(), (string)listed["id"]);
            Assert.Equal("Ann", (string)listed["roomName"]);
            Assert.Equal("pw", (string)listed["password"]);
            Assert.Equal(2, (int)listed["playerCount"]);
            Assert.Empty(Post("/room/list", new { token = token["Cid"], region = "eu", version = "1" })["data"].AsArray());

            JsonNode Room(string name, string path, object extra = null)
            {
                var body = new Dictionary<string, object> { { "token", token[name] }, { "roomId", room.ToString() } };
                if (extra != null) body["kickId"] = extra;
                return Post(path, body);
            }
            // The master starts only once every other player is ready; no one else starts it.
            Assert.Equal("not ready: " + id["Ben"], (string)Room("Ann", "/room/start")["error"]);
            Send(ben, 3, "{\"id\":" + id["Ben"] + ",\"isReady\":true}");
            Assert.Equal("not the master", (string)Room("Ben", "/room/start")["error"]);
            Assert.Equal("ok", (string)Room("Ann", "/room/start")["status"]);
            Assert.Equal(-6, (int)Join(id["Cid"], room.ToString())["code"]);
            Assert.Equal("ok", (string)Room("Ann", "/room/state")["status"]);

            // A kicked player's socket is closed after the room's metadata naming it, and it can't join again.
            Assert.Equal("not the master", (string)Room("Ben", "/room/kick", id["Ann"])["error"]);
            Assert.Equal("ok", (string)Room("Ann", "/room/kick", id["Ben"])["status"]);
            var buffer = new byte[4096];
            string kicked = null;
            for (int i = 0; i < 20 && kicked == null; i++)
            {
                var r = ben.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).Result;
                if (r.MessageType == WebSocketMessageType.Close) break;
                if (BitConverter.ToInt16(buffer, 0) == 1) kicked = Encoding.UTF8.GetString(buffer, 2, r.Count - 2);
            }
            Assert.Contains("\"kickPlayers\":[" + id["Ben"] + "]", kicked);
            Assert.Equal(-5, (int)Join(id["Ben"], room.ToString())["code"]);
            Assert.Equal(0, (int)Join(id["Cid"], room.ToString())["code"]);
            ann.Abort();
        }
        finally
        {
            if (server != null) server.Stop();
        }
    }
}
