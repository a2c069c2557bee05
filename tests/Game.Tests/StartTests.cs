/*
 * Launches the Player program on fresh data folders, some seeded with player prefs, a bundle
 * config or a server version file, and checks the start-up path from the splash to the main menu
 * or to an update popup. The assembly attribute below runs every test in the assembly one at a
 * time, since the tests share static game state and the console.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The start, run the way a player runs it: the Player program with a typed script.</summary>
public class StartTests
{
    static string UserId(string output)
    {
        // Returns the whole matched login line, so comparing two outputs compares their user ids.
        return Regex.Match(output, @"Backend: logged in, user id \d+").Value;
    }

    [Fact]
    public void TheStartReachesTheSplashAndBeginsTheBundleCheck()
    {
        // server: false starts with no server; the splash must still come up and the bundle
        // manager reach its update check.
        string output = PlayerRun.Play(PlayerRun.NewDataFolder(), "wait 8\nscreen\nquit\n", server: false);
        Assert.Contains("SplashMenuController Awake", output);
        Assert.Contains("AsyncSceneManager UNLOAD init finished", output);
        Assert.Contains("BundleManager state CheckForceUpdate", output);
        Assert.Contains("SplashMenu/loadTitle: Checking for updates...", output);
    }

    [Fact]
    public void AGuestWhoFinishedTrainingReachesTheMainMenuAndLogsInAgainAsTheSameUser()
    {
        string data = PlayerRun.NewDataFolder();
        // finishTrainScene = 1 marks training as done, so play leads straight to the main menu.
        File.WriteAllText(Path.Combine(data, "PlayerPrefs.json"), "{\"ints\":{\"finishTrainScene\":1}}");
        string first = PlayerRun.Play(data, "wait 15\nscreen\ncall SplashMenuController.OnPlayButton\nwait 5\nscreen\nquit\n");
        Assert.Contains("BundleManager state LoadBundleFiles -> Finished", first);
        Assert.Contains("SplashMenu/contentWindow/playButton [button]", first);
        Assert.Contains("menu: MAINMENU", first);
        Assert.Contains("MenuState/topBar/Coins/currencyText", first);
        Assert.NotEqual("", UserId(first));

        // A second run on the same folder must log in as the same user.
        string second = PlayerRun.Play(data, "wait 15\nquit\n");
        Assert.Equal(UserId(first), UserId(second));
    }

    static string WithServerVersion(string latest, string min)
    {
        string data = PlayerRun.NewDataFolder();
        Directory.CreateDirectory(Path.Combine(data, "server"));
        // The server reports the given latest and minimum app versions with bundle version 1.0.0.
        File.WriteAllText(Path.Combine(data, "server", "version.json"),
            "{\"latestAppVersion\":\"" + latest + "\",\"minAppVersion\":\"" + min + "\",\"bundleVersion\":\"1.0.0\"}");
        return data;
    }

    [Fact]
    public void AnOptionalUpdateCanBeSkippedAndTheResourceCheckGoesOn()
    {
        // Latest 2.0 with minimum 1.0 makes the update optional: Skip is offered, and after it the
        // bundles finish loading.
        string output = PlayerRun.Play(WithServerVersion("2.0", "1.0"), "until Skip 30\nwait 2\nscreen\nclick NoButton\nwait 10\nquit\n");
        Assert.Contains("PopupController/NoButton/Label: Skip", output);
        Assert.Contains("BundleManager state LoadBundleFiles -> Finished", output);
    }

    [Fact]
    public void ASavedBundleConfigCutShortIsUnpackedAgainAndTheStartGoesOn()
    {
        string data = PlayerRun.NewDataFolder("{\"ints\":{\"first_launchv2\":0},\"strings\":{\"launch_version\":\"1.0.0\"}}");
        Directory.CreateDirectory(Path.Combine(data, "Android"));
        // The saved bundle config is cut off mid-value, so it cannot be read; the manager goes
        // from LoadLocalConfig to Decompress and the play button still appears.
        File.WriteAllText(Path.Combine(data, "Android", "BundleConfig.txt"), "{\"bundleVersion\":\"1.0.");
        string output = PlayerRun.Play(data, "wait 20\nscreen\nquit\n");
        Assert.Contains("BundleManager state LoadLocalConfig -> Decompress", output);
        Assert.Contains("SplashMenu/contentWindow/playButton [button]", output);
    }

    [Fact]
    public void AForcedUpdateKeepsTheUpdatePopupAndGoesNoFurther()
    {
        // A minimum of 2.0 forces the update: there is no Skip button, the check never moves on,
        // and the play button never appears.
        string output = PlayerRun.Play(WithServerVersion("2.0", "2.0"), "until New version available 30\nclick YesButton\nwait 3\nscreen\nquit\n");
        Assert.Contains("PopupController/popupHeader: New version available", output);
        Assert.DoesNotContain("PopupController/NoButton [button]", output);
        Assert.DoesNotContain("BundleManager state CheckForceUpdate -> Decompress", output);
        Assert.DoesNotContain("playButton [button]", output);
    }
}
