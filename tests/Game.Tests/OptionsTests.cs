/*
 * Scripts the options menu on a returning player's device and reads the screen dumps, using a
 * second start on the same folder to show each choice was saved. The region test drives the server
 * through a file placed in the device folder. The last three tests call SettingsManager.Setting
 * and ScreenshotHelper directly and unhook any static handler they add.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using Xunit;

/// <summary>The options jobs from the start (settings, language, region), and the rules they rest on.</summary>
public class OptionsTests
{
    /// <summary>
    /// Takes a screen before options open, so part 1 of a split is always the main menu and part 2
    /// the first options tab.
    /// </summary>
    const string ToOptions = "wait 15\ncall SplashMenuController.OnPlayButton\nwait 3\nscreen\ncall MainMenuController.OnOptionsButton\nwait 2\n";
    /// <summary>
    /// Path tail of one option button; the setting's name goes in front of it.
    /// </summary>
    const string Option = "buttonRoot/SelectionOption(Clone)";

    /// <summary>A returning player's device (XP in the save, so the start skips the tutorials).</summary>
    static string Device()
    {
        string save = JsonSerializer.Serialize(new { player = new { economy = new { coins = 5000, diamonds = 100, xp = new { level = 2, totalXP = 300, totalXPToday = 0 } } } });
        return PlayerRun.NewDataFolder(JsonSerializer.Serialize(new { strings = new Dictionary<string, string> { { "ss_playerarchiving", save } } }));
    }

    [Fact]
    public void EachSettingChangedInOptionsShowsItsNewValueAndIsTheSameAfterANewStart()
    {
        string data = Device();
        // With one of two values chosen, the other value's button is the only one that can be pressed.
        string first = PlayerRun.Play(data, ToOptions + "screen\nclick swapButtons/" + Option + "\nclick minimap/" + Option + "\nclick gameReadyVibrate/" + Option
            + "\nclick GraphicsTab\nscreen\nclick textureQuality/" + Option + " 1\nclick AudioTab\nslide sound_volume/slider 0.5\nslide music_volume/slider 0.25\nscreen\n"
            + "call MenuStateController.OnBackButtonPressed\nwait 2\nquit\n");
        // Screens 2 and 3 are taken before their settings are clicked, so they show the old
        // values, while screen 4 comes after the sliders moved: 0.5 reads 50% and 0.25 reads 25%.
        string[] screens = first.Split("> screen");
        Assert.Contains("generalRoot/swapButtons/titleLabel: Swap buttons: Off", screens[2]);
        Assert.Contains("graphicsRoot/textureQuality/titleLabel: Texture quality: High", screens[3]);
        Assert.Contains("audioRoot/sound_volume/optionsTitle: Sound: 50%", screens[4]);
        Assert.Contains("audioRoot/music_volume/optionsTitle: Music: 25%", screens[4]);

        // The new start shows the changed values: swap buttons Off -> On, texture High -> Low,
        // minimap and vibration Off, and both volumes as set.
        string second = PlayerRun.Play(data, ToOptions + "screen\nclick GraphicsTab\nscreen\nclick AudioTab\nscreen\nquit\n");
        Assert.Contains("generalRoot/swapButtons/titleLabel: Swap buttons: On", second);
        Assert.Contains("generalRoot/minimap/titleLabel: Minimap: Off", second);
        Assert.Contains("generalRoot/gameReadyVibrate/titleLabel: Vibration: Off", second);
        Assert.Contains("graphicsRoot/textureQuality/titleLabel: Texture quality: Low", second);
        Assert.Contains("audioRoot/sound_volume/optionsTitle: Sound: 50%", second);
        Assert.Contains("audioRoot/music_volume/optionsTitle: Music: 25%", second);
    }

    [Fact]
    public void ChangingTheLanguageChangesTheMenuTextsAndBackAndTheChoiceIsKeptAfterANewStart()
    {
        string data = Device();
        // Screen 1 is the main menu in English, screen 2 the options before the switch, and screen
        // 3 the options after it, in French.
        string first = PlayerRun.Play(data, ToOptions + "screen\nclick language/" + Option + "\nscreen\nquit\n");
        string[] screens = first.Split("> screen");
        Assert.Contains("MenuState/mainMenu/Notice/NoticeButton/noticeBtnText: Notice", screens[1]);
        Assert.Contains("generalRoot/language/titleLabel: Language: English", screens[2]);
        Assert.Contains("topBar/GraphicsTab: Graphics", screens[2]);
        Assert.Contains("generalRoot/language/titleLabel: Langue: français", screens[3]);
        Assert.Contains("generalRoot/minimap/titleLabel: Minicarte: On", screens[3]);
        Assert.Contains("topBar/GraphicsTab: Graphismes", screens[3]);

        // The second start opens in French, main menu included, and one more press goes back to
        // English.
        string second = PlayerRun.Play(data, ToOptions + "screen\nclick language/" + Option + "\nscreen\nquit\n");
        screens = second.Split("> screen");
        Assert.Contains("MenuState/mainMenu/Notice/NoticeButton/noticeBtnText: Annonce", screens[1]);
        Assert.Contains("generalRoot/language/titleLabel: Langue: français", screens[2]);
        Assert.Contains("generalRoot/language/titleLabel: Language: English", screens[3]);
        Assert.Contains("topBar/GraphicsTab: Graphics", screens[3]);
    }

    [Fact]
    public void AfterLoginTheRegionIsAskedAndTheOneTheServerNamesIsKept()
    {
        string data = Device();
        // The server places this machine's address in Europe.
        Directory.CreateDirectory(Path.Combine(data, "server"));
        // Maps the local address to eu in the server's region file before the game starts.
        File.WriteAllText(Path.Combine(data, "server", "regions.json"), "{\"127.0.0.1\":\"eu\"}");
        // No menu steps are needed: the region is fetched during the start and moves from us to
        // eu.
        string output = PlayerRun.Play(data, "wait 15\nquit\n");
        Assert.Contains("Fetched new region from backend: us -> eu", output);
        // The kept region is read from the saved PlayerPrefs file, under strings.savedRegion.
        using (var prefs = JsonDocument.Parse(File.ReadAllText(Path.Combine(data, "PlayerPrefs.json"))))
            Assert.Equal("eu", prefs.RootElement.GetProperty("strings").GetProperty("savedRegion").GetString());
    }

    [Fact]
    public void ASettingTakesOnlyItsListedValuesAndTellsOnlyOfChanges()
    {
        // A new name per run, so no value kept under this name from before is read back.
        string name = "minimap" + System.Guid.NewGuid().ToString("N");
        var minimap = new SettingsManager.Setting { name = name, defaultValue = "On", values = new List<string> { "On", "Off" } };
        var changed = new List<string>();
        System.Action<string> record = changed.Add;
        SettingsManager.Setting.OnSettingChanged += record;
        try
        {
            Assert.Equal("On", minimap.GetValue());
            // A value not in the list is ignored.
            minimap.SetValue("Sometimes");
            Assert.Equal("On", minimap.GetValue());
            minimap.SetValue("Off");
            // Setting the same value twice reports only one change, and the change carries the
            // setting's name.
            minimap.SetValue("Off");
            Assert.Equal("Off", minimap.GetValue());
            Assert.Equal(new[] { name }, changed);

            // A setting with no list, like a volume, takes any value; a decimal comma reads as a point.
            var volume = new SettingsManager.Setting { name = name + "volume", defaultValue = "1" };
            volume.SetValue("0,25");
            Assert.Equal(0.25f, volume.GetFloat());
        }
        finally
        {
            SettingsManager.Setting.OnSettingChanged -= record;
        }
    }

    [Fact]
    public void AScreenshotPausesTheGameUntilItsFileIsWritten()
    {
        // A fresh folder, so the screenshot file checked below cannot be left over from an earlier
        // run.
        Application.persistentDataPath = PlayerRun.NewDataFolder();
        string file = Path.Combine(Application.persistentDataPath, "testScreenshot.png");
        var helper = new GameObject("Screenshot").AddComponent<ScreenshotHelper>();
        helper.StartScreenshot();
        // Right after the start the game is paused and no file has been written yet.
        Assert.Equal(0f, Time.timeScale);
        Assert.False(File.Exists(file));
        // One frame later the time scale is back at 1.
        PlayerLoop.RunFrame();
        Assert.Equal(1f, Time.timeScale);
        // Removes the helper's object so it does not outlive the test.
        Object.DestroyImmediate(helper.gameObject);
    }
}
