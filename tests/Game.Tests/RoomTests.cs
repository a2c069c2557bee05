/*
 * Runs two or three Player instances together against one shared server data folder, each with its
 * own device, to check custom rooms end to end. The scripts keep in step only through "until"
 * commands that wait for text to appear on screen, so each one waits for the other side's name or
 * count before acting. Each output is split on "> screen", and the asserts pick dumps by their
 * index in that order.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Custom rooms from the start: a room with a password, its lobby, the master's start, the race and the way back; a friend invited to the lobby, then kicked.</summary>
public class RoomTests
{
    /// <summary>
    /// Shared path from launch through MULTI and CustomButton to the custom room list.
    /// </summary>
    const string ToRooms = "wait 15\ncall SplashMenuController.OnPlayButton\nwait 3\nclick MULTI/button\nwait 2\nclick CustomButton\nwait 3\n";

    [Fact]
    public void ARoomForSixIsListedWithItsOwnCountAndTakesAThirdPlayerFromTheList()
    {
        // Shared lobby tail: wait for the count to reach 3 of 6, dump the lobby, and stay a while
        // so the others can dump theirs too.
        string lobby = "until Players: 3/6 90\nwait 2\nscreen\nwait 8\nquit\n";
        // Joiners wait for Alice's room to show in the list, dump the list, then click the room.
        string join = ToRooms + "until Alice 60\nwait 1\nscreen\nclick roomPrefab(Clone)\n" + lobby;
        string[] outputs = PlayerRun.PlayTogether(PlayerRun.NewDataFolder(), (MultiplayerTests.Device("Alice", 400), ToRooms + "click CreateRoomButton\nwait 2\nclick CreateButton\n" + lobby),
            (MultiplayerTests.Device("Bob", 400), join), (MultiplayerTests.Device("Carol", 400), join));
        foreach (string output in outputs)
        {
            string[] screens = output.Split("> screen");
            // The last dump of every player is the lobby, which shows all three names in slots 0
            // to 2.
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
        // Shared race tail: Drive(4) covers four bends, which is the room's two laps. It then
        // dumps the results, continues, and dumps the lobby it comes back to.
        string race = "until GO! 60\nscreen\n" + RaceTests.Drive(4) + "wait 30\nscreen\nclick continueButton\nwait 10\nscreen\n";
        // Alice picks track01, the third lap-count option (index 2) and a password, then creates
        // the room and waits for Bob.
        string scriptA = ToRooms + "click CreateRoomButton\nwait 2\nclick TrackButton\nwait 1\nclick track01\nwait 1\n"
            + "click customRaceLapCount/buttonRoot/SelectionOption(Clone) 2\nclick enableButton\ntype passwordEdit secret\nclick CreateButton\n"
            + "until Bob 90\nwait 3\nscreen\nclick readyButton\n" + race + "type chatInput Hello shithead\nclick SendButton\nwait 8\nquit\n";
        // Bob first types a wrong password and dismisses the popup. He then reopens the room with
        // the right password, dumps the lobby and marks himself ready.
        string scriptB = ToRooms + "until Alice 60\nwait 1\nscreen\nclick roomPrefab(Clone)\nwait 1\ntype inputField wrong\nclick YesButton\nwait 2\nscreen\n"
            + "click YesButton\nwait 1\nclick roomPrefab(Clone)\nwait 1\ntype inputField secret\nclick YesButton\nwait 4\nscreen\nclick readyButton\n"
            + race + "until Hello 20\nscreen\nquit\n";
        var (a, b) = PlayerRun.PlayTogether(PlayerRun.NewDataFolder(), alice, scriptA, bob, scriptB);
        // In sa, the dumps are lobby, GO!, results and the lobby again; sb adds the room list and
        // the refusal before its lobby, and the chat at the end.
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
            // Both lobbies show track01 under its display name Harbour and the lap count set to 2.
            Assert.Contains("customSettingsButton/settingsText: Harbour", lobby);
            Assert.Contains("lapCount: Laps:\n<size=30>2</size>", lobby);
        }
        // Only the master's ready button reads as the race start.
        Assert.Contains("readyImgText: Start race", sa[1]);
        // Both race the room's track for its two laps and see the same results.
        foreach (string output in new[] { a, b })
        {
            Assert.Contains("GameManager: CUSTOMRACE on track01", output);
            Assert.Contains("UI/hud/Info/Frame/Lap: LAP 1/2", output);
        }
        // The second finisher may show a time or "--".
        var standings = new Regex(@"UI/ResultsMulti/standings: 1\. (\w+)  \d:\d\d\.\d\d\d\n2\. (\w+)  (\d:\d\d\.\d\d\d|--)");
        Match ra = standings.Match(sa[3]), rb = standings.Match(sb[5]);
        Assert.True(ra.Success && rb.Success, sa[3] + sb[5]);
        // Both players must see the same standings text.
        Assert.Equal(ra.Value, rb.Value);
        // Back in the room's lobby together, open for the next race; A's chat reaches B filtered.
        foreach (string back in new[] { sa[4], sb[6] })
        {
            Assert.Contains("menu: CUSTOMRACE_LOBBY", back);
            Assert.Contains("customRaceLobby/infoText: Alice\n", back);
            Assert.Contains("Players: 2/6", back);
        }
        // Bob sees Alice's message with her name coloured and part of a word masked by the chat
        // filter.
        Assert.Contains("chatText: <color=#808080>Alice: </color><color=#FFFFFF>Hello ****head</color>", sb[7]);
    }

    [Fact]
    public void AFriendInvitedFromTheLobbyJoinsItAndOnceKickedIsSentBackToTheRoomListAndKeptOut()
    {
        string alice = MultiplayerTests.Device("Alice", 400), bob = MultiplayerTests.Device("Bob", 400), server = PlayerRun.NewDataFolder();
        // Two accounts are seeded before the run: Alice (id 2) and Bob (id 3). Each lists the
        // other as a friend, and nextId continues after them.
        var accounts = new[] { (2, alice, "Alice", 3), (3, bob, "Bob", 2) }.Select(p => new
        {
            id = p.Item1, device = PlayerRun.DeviceId(p.Item2), facebook = "", social = "", token = "", banned = false, cheatReports = 0, prefs = new { },
            friends = new[] { p.Item4 }, invites = new int[0], messages = new int[0],
            player = new { id = p.Item1, device = PlayerRun.DeviceId(p.Item2), username = p.Item3, profile = new { }, economy = new { } },
        });
        File.WriteAllText(Path.Combine(server, "accounts.json"), JsonSerializer.Serialize(new { nextId = 4, accounts }));
        // Alice creates the room, invites Bob from the friend list, waits for two players, then
        // kicks him and confirms.
        string scriptA = ToRooms + "click CreateRoomButton\nwait 2\nclick CreateButton\nwait 5\nclick friendOpen\nwait 3\nclick invitationButton\n"
            + "until Players: 2 90\nwait 3\nclick kickButton\nwait 1\nclick YesButton\nwait 10\nscreen\nwait 15\nquit\n";
        // Bob only goes to the main menu and waits there for the invitation popup, which he
        // accepts.
        string scriptB = "wait 15\ncall SplashMenuController.OnPlayButton\nwait 3\nuntil Race invitation 60\nclick okButton\nwait 5\nscreen\n"
            + "until banned 60\nscreen\nclick YesButton\nuntil Alice 30\nclick roomPrefab(Clone)\nwait 2\nscreen\nquit\n";
        var (a, b) = PlayerRun.PlayTogether(server, alice, scriptA, bob, scriptB);
        string[] sa = a.Split("> screen"), sb = b.Split("> screen");
        // Bob's dump after accepting shows both names in Alice's lobby; Alice's dump after the
        // kick no longer lists Bob.
        Assert.Contains("customRaceLobby/Player0/playerName: Alice\nMenuState/customRaceLobby/Player1/playerName: Bob", sb[1]);
        Assert.DoesNotContain("playerName: Bob", sa[1]);
        // Bob is told why, back in the room list, and the room, still listed, keeps him out.
        foreach (string s in new[] { sb[2], sb[3] })
        {
            // The ban message and the room-list menu show both after the kick and after he clicks
            // the still-listed room again.
            Assert.Contains("PopupController/plainMessage: You are banned from room.", s);
            Assert.Contains("menu: JOIN_CREATE", s);
        }
        Assert.Contains("roomPrefab(Clone)/friendlyName: Alice", sb[3]);
    }
}
