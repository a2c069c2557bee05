/*
 * Drives the game with PlayerRun scripts of wait, call, click, type, screen and quit commands,
 * then checks the printed output. The output is split at each "> screen" marker, so piece n holds
 * the n-th screen dump plus every log line printed until the next screen command. Runs that reuse
 * a data folder show what the first run saved. The ban test writes the backend's accounts file
 * before the run. The filter test builds ProfanityFilter on a bare GameObject, with no game run.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The account jobs from the start: the profile and a name change, sign-in and logout, an account the backend banned; the name checks.</summary>
public class AccountTests
{
    /// <summary>
    /// Reaches the profile from a cold start: it waits out the splash, presses play, waits for the
    /// menu, then opens the profile.
    /// </summary>
    const string ToProfile = "wait 15\ncall SplashMenuController.OnPlayButton\nwait 3\ncall MenuHeaderController.OnProfile\nwait 1\n";

    /// <summary>
    /// Each call adds two dumps, the priced confirmation popup and then the profile after Yes.
    /// Below, piece 1 is the first profile, pieces 2-3 belong to the first name, 4-5 to the second,
    /// 6-7 to the third, and 8 comes after the back button.
    /// </summary>
    static string ChangeName(string name)
    {
        return "click nameEditButton\ntype nameInput " + name + "\nclick PriceButton\nscreen\nclick YesButton\nwait 2\nscreen\n";
    }

    [Fact]
    public void TheProfileShowsThePlayerAndANewNameIsFreeThenCostsItsPriceIsFilteredAndIsKeptAfterANewStart()
    {
        // 150 diamonds and one free change: the first change is free, the second costs 100 and
        // leaves 50, and the third cannot be paid.
        string data = PlayerRun.Device(new
        {
            coins = 5000, diamonds = 150, freeNameChanges = 1,
            xp = new { level = 2, totalXP = 300, totalXPToday = 0 },
            cars = new Dictionary<string, object> { { "2.Datsun", new { upgradePrices = new int[5], parts = new[] { true, true, true, true, true } } } },
        });
        string first = PlayerRun.Play(data, ToProfile + "screen\n" + ChangeName("Speedy") + ChangeName("Shithead") + ChangeName("Racer")
            + "click NoButton\ncall MenuStateController.OnBackButtonPressed\nwait 1\nscreen\nquit\n");
        string[] screens = first.Split("> screen");
        Assert.Contains("profile/normalRoot/Username: Player", screens[1]);
        Assert.Contains("profile/normalRoot/Level: 2", screens[1]);
        Assert.Contains("ProfileStatsItem(Clone)/description: Total experience: ", screens[1]);
        Assert.Contains("ProfileStatsItem(Clone)/value: 300", screens[1]);
        Assert.Contains("ProfileStatsItem(Clone)/description: Wins: ", screens[1]);
        Assert.Contains("PopupController/YesButton/Label: Free", screens[2]);
        Assert.Contains("profile/normalRoot/Username: Speedy", screens[3]);
        // The free change is used: the next costs nameChangePrice, and the filter masks what it catches.
        Assert.Contains("PopupController/YesButton/Label: 100", screens[4]);
        Assert.Contains("to <color=#00FF00>****head</color>?", screens[4]);
        Assert.Contains("profile/normalRoot/Username: ****head", screens[5]);
        // 50 diamonds are left: the third change is refused before anything is sent.
        Assert.Contains("PopupController/popupHeader: Out of diamonds", screens[7]);
        Assert.Contains("profile/normalRoot/Username: ****head", screens[7]);
        Assert.Contains("topBar/Diamonds/currencyText: 50", screens[8]);

        // This run reuses the folder, so the masked name and the 50 diamonds it sees must have
        // been saved by the first run.
        string second = PlayerRun.Play(data, "wait 15\ncall SplashMenuController.OnPlayButton\nwait 3\nscreen\ncall MenuHeaderController.OnProfile\nwait 1\nscreen\nquit\n");
        Assert.Contains("profile/normalRoot/Username: ****head", second);
        Assert.Contains("topBar/Diamonds/currencyText: 50", second);
    }

    [Fact]
    public void FacebookSignInFailsAndTheGuestStaysAndLogoutReturnsToTheSplashAsTheSameGuest()
    {
        // Piece 1 starts at the screen after the failed Facebook sign-in and runs to the last
        // screen, so it also carries the log lines of play, profile and logout. Piece 2 is the
        // splash after the logout.
        string output = PlayerRun.Play(GarageTests.Device(5000, 100, "2.Datsun"), "wait 15\nclick facebookButton\nscreen\nwait 3\n"
            + "call SplashMenuController.OnPlayButton\nwait 3\ncall MenuHeaderController.OnProfile\nwait 1\n"
            + "call ProfileMenuController.OnLogoutButton\nwait 20\nscreen\nquit\n");
        string[] screens = output.Split("> screen");
        Assert.Contains("PopupController/popupHeader: Login failed", screens[1]);
        // The logout saves, logs in as a guest and starts again from the init scene.
        Assert.Contains("Login after logout!", screens[1]);
        Assert.Contains("AsyncSceneManager UNLOAD init finished", screens[1]);
        Assert.Contains("SplashMenu/contentWindow/playButton [button]", screens[2]);
        Assert.Contains("SplashMenu/contentWindow/loginRoot/facebookButton [button]", screens[2]);
        // Collects the user id of every successful backend login in the whole output. At least
        // four logins that all share one id show that neither the failed sign-in nor the logout
        // changed the guest.
        var users = Regex.Matches(output, @"Backend: logged in, user id (\d+)").Select(m => m.Groups[1].Value).ToList();
        Assert.True(users.Count >= 4, "logins: " + users.Count);
        Assert.Single(users.Distinct());

        // A player who signed in with Facebook before, whose sign-in now fails, logs in as a guest and binds no account.
        string returning = PlayerRun.Play(PlayerRun.NewDataFolder("{\"ints\":{\"facebook_used\":1}}"), "wait 15\nquit\n");
        // The run only waits out the start, which is enough for the login to log which path it
        // took for a folder whose prefs mark Facebook as used.
        Assert.Contains("Login straight to backend because not logged in to social/facebook", returning);
        Assert.DoesNotContain("/account/bind", returning);
    }

    [Fact]
    public void ABannedAccountGetsTheBannedPopupAtEachStartAndGoesNoFurther()
    {
        string data = PlayerRun.NewDataFolder();
        Directory.CreateDirectory(Path.Combine(data, "server"));
        // Writes one account, id 2, bound to this folder's device id and marked banned; nextId 3
        // is the next free id. This username and id are what the popup must show.
        File.WriteAllText(Path.Combine(data, "server", "accounts.json"), "{\"nextId\":3,\"accounts\":[{\"id\":2,\"device\":\"" + PlayerRun.DeviceId(data)
            + "\",\"facebook\":\"\",\"social\":\"\",\"token\":\"\",\"player\":{\"username\":\"Speedy\",\"profile\":{},\"economy\":{}},\"prefs\":{},"
            + "\"friends\":[],\"invites\":[],\"messages\":[],\"cheatReports\":0,\"banned\":true}]}");
        // Takes two screens, one at the first start and one after pressing Yes and waiting as long
        // again, so the loop below checks the ban on both.
        string output = PlayerRun.Play(data, "wait 15\nscreen\nclick YesButton\nwait 15\nscreen\nquit\n");
        string[] screens = output.Split("> screen");
        // On a cold start the popup comes before the bundles' language table, and reads as after a restart; its name and id are the backend's. It stays open.
        foreach (var screen in screens.Skip(1))
        {
            Assert.Contains("PopupController/popupHeader: Error", screen);
            Assert.Contains("PopupController/plainMessage: This account has been banned.\nName:Speedy Id:2", screen.Replace("\r", ""));
        }
        Assert.DoesNotContain("playButton [button]", screens[1]);
        Assert.Contains("TokenErrorBackToSplash", screens[1]);
        Assert.DoesNotContain("Backend: logged in", output);
    }

    [Fact]
    public void TheProfanityFilterCatchesListedWordsOfThreeOrMoreLettersInAnyCaseAndMasksOnlyThem()
    {
        // The static Instance is cleared before and after, so the test starts with no filter
        // registered and leaves none behind.
        ProfanityFilter.Instance = null;
        var go = new GameObject("filter");
        // The object stays inactive until the word list is added, so the component is only
        // activated once its source holds the test words.
        go.SetActive(false);
        var filter = go.AddComponent<ProfanityFilter>();
        // The list has three words across a CRLF break and a slash. "ab" has only two letters and
        // is not caught, so "Fab racer" passes; "bad" and "worse" are caught inside longer words
        // and in any case.
        filter.source.Add(new TextAsset("ab\r\nbad/worse"));
        go.SetActive(true);

        Assert.False(filter.IsAcceptable("TooBAD"));
        Assert.False(filter.IsAcceptable("worseguy"));
        Assert.True(filter.IsAcceptable("Fab racer"));
        // Only the caught letters are masked, one star each: "TooBad" keeps "Too", and its three
        // caught letters become ***.
        Assert.Equal("Too*** and ***", filter.Filter("TooBad and bad"));
        Assert.Equal("Fab racer", filter.Filter("Fab racer"));
        Object.DestroyImmediate(go);
        ProfanityFilter.Instance = null;
    }
}
