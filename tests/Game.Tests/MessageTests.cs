/*
 * Checks the main menu's extras in two ways. Some tests play scripted runs on prepared devices and
 * read their screen dumps and log lines. Others call RedDotManager, RedDotConfig, RedDotTrigger
 * and ActivityManager directly. The scripted tests mostly run twice on one data folder, with the
 * second run proving what the first left in the save or on the server. The direct tests share
 * singletons with the rest of the suite, so each one first resets counters or activity lists, and
 * undoes its hooks and the saved economy response in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using SimpleJson;
using Xunit;

/// <summary>The main menu's messages, notice, version notes, activities and menu tutorial from the start, and the rules they rest on.</summary>
public class MessageTests
{
    const string ToMenu = "wait 15\ncall SplashMenuController.OnPlayButton\nwait 3\n";
    /// <summary>
    /// A back press and a short wait. Scripts chain it to climb several menus.
    /// </summary>
    const string Back = "call MenuStateController.OnBackButtonPressed\nwait 2\n";

    /// <summary>A device whose PlayerPrefs hold this save, these strings and these ints.</summary>
    static string Device(object economy, Dictionary<string, string> strings = null, Dictionary<string, int> ints = null)
    {
        // The caller's dictionary is reused and changed. The save always lands under
        // ss_playerarchiving, overwriting any entry of that name.
        strings = strings ?? new Dictionary<string, string>();
        strings["ss_playerarchiving"] = JsonSerializer.Serialize(new { player = new { economy } });
        return PlayerRun.NewDataFolder(JsonSerializer.Serialize(new { strings, ints = ints ?? new Dictionary<string, int>() }));
    }

    static object Economy(int coins, int level)
    {
        // Diamonds are fixed at 100 and the one car, 2.Datsun, is fully built; only coins and
        // level vary.
        return new { coins, diamonds = 100, xp = new { level, totalXP = 300, totalXPToday = 0 },
            cars = new Dictionary<string, object> { { "2.Datsun", new { upgradePrices = new int[5], parts = new[] { true, true, true, true, true } } } } };
    }

    [Fact]
    public void TheVersionNotesAndTheNoticeShowOnceAndTheNewsReadInMessagesLoseTheirRedDotForGood()
    {
        string data = GarageTests.Device(5000, 100, "2.Datsun");
        string first = PlayerRun.Play(data, ToMenu + "screen\nclick SureButton\nclick previewButton\nwait 2\nscreen\n" + Back
            + "click messageButton\nwait 2\nscreen\nquit\n");
        // Screens are: 1 the main menu at start, with notes, notice and the message dot; 2 the
        // garage opened by the notes' preview; 3 the messages list after going back.
        string[] screens = first.Split("> screen");
        Assert.Contains("SubMenuState/VersionChangeController/previewButton [button]", screens[1]);
        Assert.Contains("Notice/contentWindow/noticeDlg/contentRect/contentText: Daily rewards: sign in each day for coins and diamonds.", screens[1]);
        Assert.Contains("Notice/contentWindow/noticeDlg/SureButton/sureBtnText: Got it", screens[1]);
        Assert.Contains("mainMenu/PlayerCard/messageButton/messageNew: ●", screens[1]);
        // The notes' preview shows the new car in the garage.
        Assert.Contains("garage/header/carName: Lancia", screens[2]);
        // By screen 2 the notes and the notice have both closed.
        Assert.DoesNotContain("VersionChangeController", screens[2]);
        Assert.DoesNotContain("noticeDlg", screens[2]);
        Assert.Contains("menu: MESSAGES", screens[3]);
        Assert.Contains("messageRoot/MessageItem(Clone)/content: Welcome to the local test server.", screens[3]);
        Assert.Contains("messageRoot/MessageItem(Clone)/header: 1.0.0", screens[3]);
        Assert.Contains("messageRoot/MessageItem(Clone)/content: Daily rewards: sign in each day for coins and diamonds.", screens[3]);

        // A new start on the same folder. The notes, the notice and the dot are all gone, so
        // reading the messages once was kept.
        string second = PlayerRun.Play(data, ToMenu + "screen\nquit\n");
        Assert.Contains("menu: MAINMENU", second);
        Assert.Contains("mainMenu/PlayerCard/messageButton [button]", second);
        Assert.DoesNotContain("messageNew", second);
        Assert.DoesNotContain("VersionChangeController", second);
        Assert.DoesNotContain("noticeDlg", second);
    }

    [Fact]
    public void TodaysSignInRewardIsClaimedOnceIntoTheSaveTheNextDayOffersTheNextAndThePayEventAndTheCupSellNothingUnpaid()
    {
        string data = Device(Economy(5000, 3), new Dictionary<string, string> { { "ss_VERSION_1_0_0_LANCIA", "True" } });
        // Screens are: 1 the main menu; 2 the cup offer; 3 the sign-in menu, which returning to
        // the main menu from SINGLE opens; 4 after collecting; 5 the main menu after backing out,
        // now with the pay event; 6 after pressing pay.
        string first = PlayerRun.Play(data, ToMenu + "screen\nclick footBallWorldCupButton\nwait 1\nscreen\nclick buyButton\nwait 1\nclick closeButton\nwait 1\n"
            + "click SINGLE/button\nwait 2\nclick MAINMENU/button\nwait 2\nscreen\nclick normal_Button\nwait 2\nscreen\n" + Back
            + "screen\nclick buttonPay\nwait 2\nscreen\nquit\n");
        string[] screens = first.Split("> screen");
        Assert.Contains("mainMenuFootBallWorldCup/footBallWorldCupButton/footBallWorldCupMoreThanThreeDays/footBallWorldCupDaysText: ", screens[1]);
        Assert.Contains("FootBallWorldCupController/originalPriceText: $0.02", screens[2]);
        Assert.Contains("FootBallWorldCupController/discountText: Limited offer:\na new car at half price!", screens[2]);
        Assert.Contains("menu: SIGNIN", screens[3]);
        Assert.Contains("signIn/Day0/money: 300", screens[3]);
        Assert.Contains("signIn/Day0/button/normal_Button/Text: Collect", screens[3]);
        Assert.Contains("signIn/Day1/tomorrow/Text: Tomorrow", screens[3]);
        // Day 0 pays 300: 5000 before the claim and 5300 after it.
        Assert.Contains("topBar/Coins/currencyText: 5000", screens[3]);
        // Claimed: the day's button is gone, and the same day the main menu offers the pay event instead.
        Assert.Contains("topBar/Coins/currencyText: 5300", screens[4]);
        Assert.DoesNotContain("normal_Button", screens[4]);
        Assert.Contains("menu: MAINMENU", screens[5]);
        Assert.Contains("UIPayActivity/rewardParent/cloneItem(Clone)/name1Text: Coins", screens[5]);
        Assert.Contains("UIPayActivity/rewardParent/cloneItem(Clone)/name1Text: Diamonds", screens[5]);
        // The cup's buy and the pay button each fail once at the store. The text therefore appears
        // exactly twice, and splitting on it gives three parts.
        Assert.Equal(2, first.Split("ERROR: Purchase failed: PurchasingUnavailable").Length - 1);
        // Neither failed purchase changed coins or diamonds.
        Assert.Contains("topBar/Coins/currencyText: 5300", screens[6]);
        Assert.Contains("topBar/Diamonds/currencyText: 100", screens[6]);

        // The next day: the server's record of the claim is a day old.
        string accountsFile = Path.Combine(data, "server", "accounts.json");
        // The server's account file is edited between runs. Setting the last claim date to
        // yesterday's UTC date makes the second run a new day without waiting.
        var accounts = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(accountsFile));
        accounts["accounts"][0]["signIn"]["last"] = DateTime.UtcNow.AddDays(-1).ToString("yyyy-MM-dd");
        File.WriteAllText(accountsFile, accounts.ToJsonString());
        // Same route to the sign-in menu as before: screen 1 is before collecting and screen 2
        // after.
        string second = PlayerRun.Play(data, ToMenu + "click SINGLE/button\nwait 2\nclick MAINMENU/button\nwait 2\nscreen\nclick normal_Button\nwait 2\nscreen\nquit\n");
        screens = second.Split("> screen");
        Assert.Contains("topBar/Coins/currencyText: 5300", screens[1]);
        Assert.Contains("signIn/Day1/button/normal_Button/Text: Collect", screens[1]);
        Assert.Contains("signIn/Day2/tomorrow/Text: Tomorrow", screens[1]);
        Assert.DoesNotContain("Day0/button", screens[1]);
        // Day 1 pays 500: 5300 -> 5800.
        Assert.Contains("topBar/Coins/currencyText: 5800", screens[2]);
    }

    [Fact]
    public void APlayerBackFromTheFirstCareerRacesIsLedThroughTheUpgradeStepsWhichDoNotComeAgain()
    {
        // Stars on the first two career tracks, the career steps done, the starting car not yet upgraded.
        string cloud = JsonSerializer.Serialize(new Dictionary<string, int> { { "TutorialKeyUnlockCar", 1 }, { "TutorialKeyCareer", 1 },
            { "TutorialKeyCareerSecond", 1 }, { "career_track0_stars", 3 }, { "career_track1_stars", 2 } });
        string data = Device(Economy(10000, 2), new Dictionary<string, string> { { "cloudprefs", cloud } }, new Dictionary<string, int> { { "finishTrainScene", 1 } });
        // The script presses buttonFinish to close each talk, follows the garage and upgrade
        // buttons the steps point at, buys SPEED three times, then backs out of three menus.
        string first = PlayerRun.Play(data, ToMenu + "wait 3\nscreen\nclick buttonFinish\nwait 1\nclick GarageButton\nwait 2\nclick UpgradeButton\nwait 6\nscreen\n"
            + "click buttonFinish\nwait 1\nclick SPEED/buyButton\nwait 2\nclick SPEED/buyButton\nwait 2\nclick SPEED/buyButton\nwait 2\n" + Back + Back + Back + "quit\n");
        string[] screens = first.Split("> screen");
        Assert.Contains("MenuTutorial/uiTalk/parent/text: Well raced! Let's make your car faster: open the garage.", screens[1]);
        Assert.Contains("menu: MAINMENU", screens[1]);
        // Each step comes when the button the one before points at is pressed.
        var steps = first.Split('\n').Where(l => l.StartsWith("Show menu tutorial: ") || l == "on tutorial button click").Distinct().ToList();
        // Only step and click log lines are kept, and each only once, so repeated lines do not
        // change the expected list.
        Assert.Equal(new[] { "Show menu tutorial: NEWHAND_FUNCTIONAL_DIALOGUE_02", "on tutorial button click",
            "Show menu tutorial: NEWHAND_FUNCTIONAL_DIALOGUE_02_2", "Show menu tutorial: NEWHAND_FUNCTIONAL_DIALOGUE_03" }, steps);
        // Each later step's first log line comes after the menu that the earlier step points at
        // was opened.
        Assert.True(first.IndexOf("open menu:GARAGE") < first.IndexOf("NEWHAND_FUNCTIONAL_DIALOGUE_02_2"));
        Assert.True(first.IndexOf("open menu:UPGRADE") < first.IndexOf("NEWHAND_FUNCTIONAL_DIALOGUE_03"));
        Assert.Contains("MenuTutorial/uiTalk/parent/text: Buy three upgrades for your car.", screens[2]);
        Assert.Contains("menu: UPGRADE", screens[2]);
        // Three upgrades end the guide, which hands on to the career.
        string[] upgrades = first.Split("upgrade: SPEED car: 2.Datsun");
        Assert.Equal(4, upgrades.Length);
        Assert.DoesNotContain("open menu:CAREER", upgrades[1]);
        Assert.Contains("open menu:CAREER", upgrades[2]);

        // A new start where no step is shown again, so the finished guide was kept.
        string second = PlayerRun.Play(data, ToMenu + "wait 3\nscreen\nquit\n");
        Assert.Contains("menu: MAINMENU", second);
        Assert.DoesNotContain("Show menu tutorial", second);
        Assert.DoesNotContain("uiTalk/parent/text", second);
    }

    [Fact]
    public void AMenuTutorialStepDoneIsKeptWhenThePlayerQuits()
    {
        // The first four career tracks cleared and the steps before them done: the career map tells of the reward car.
        var cloud = new Dictionary<string, int> { { "TutorialKeyUnlockCar", 1 }, { "TutorialKeyCareer", 1 }, { "TutorialKeyCareerSecond", 1 },
            { "TutorialKeyGarageUpgrade", 1 }, { "TutorialKeyMultiMatch", 1 } };
        // Sets keys career_track0_stars to career_track3_stars, one star each.
        for (int i = 0; i < 4; i++) cloud["career_track" + i + "_stars"] = 1;
        string data = Device(Economy(1000, 2), new Dictionary<string, string> { { "cloudprefs", JsonSerializer.Serialize(cloud) } }, new Dictionary<string, int> { { "finishTrainScene", 1 } });
        const string career = ToMenu + "click CareerButton\nwait 3\nscreen\n";
        // Closes the talk with buttonFinish, then quits at once. The second run shows the step was
        // kept.
        string first = PlayerRun.Play(data, career + "click buttonFinish\nwait 1\nquit\n");
        Assert.Contains("MenuTutorial/uiTalk/parent/text: Win the next tracks to get a new car!", first);

        string second = PlayerRun.Play(data, career + "quit\n");
        Assert.Contains("menu: CAREER", second);
        Assert.DoesNotContain("uiTalk/parent/text", second);
    }

    [Fact]
    public void ARedDotShowsWhileItsKeysCountersAreAboveZeroJoinedByItsRule()
    {
        // Points persistent data at a fresh folder before the shared singleton is touched.
        UnityEngine.Application.persistentDataPath = PlayerRun.NewDataFolder();
        var dots = Singleton<RedDotManager>.Instance;
        var both = new RedDotConfig();
        // Config 1 joins its two keys with & and config 2 with ||. The asserts below show they act
        // as and and or.
        both.Parse(new JsonObject { { "id", 1 }, { "triggerConditions", "FriendInvite&GarageDecorate" } });
        var either = new RedDotConfig();
        either.Parse(new JsonObject { { "id", 2 }, { "triggerConditions", "FriendInvite||GarageDecorate" } });
        var changes = new List<string>();
        Action<RedDotKey, bool> record = (key, on) => changes.Add(key + "=" + on);
        // The event is static, so the handler is removed in finally to keep it out of other tests.
        RedDotManager.OnUpdateRedDotKey += record;
        try
        {
            // The manager is shared by the whole suite. One add and one clear per key leave both
            // counters at zero whatever earlier tests did, and the events this causes are then
            // dropped.
            foreach (RedDotKey key in new[] { RedDotKey.FriendInvite, RedDotKey.GarageDecorate })
            {
                dots.AddRedDotKeyMark(key);
                dots.ClearRedDotKeyMark(key);
            }
            changes.Clear();
            Assert.False(both.GetRedDotDisplayStatus());
            Assert.False(either.GetRedDotDisplayStatus());

            // FriendInvite now holds 2 marks. Config 2 shows, while config 1 still needs
            // GarageDecorate.
            dots.AddRedDotKeyMark(RedDotKey.FriendInvite);
            dots.AddRedDotKeyMark(RedDotKey.FriendInvite);
            Assert.False(both.GetRedDotDisplayStatus());
            Assert.True(either.GetRedDotDisplayStatus());
            dots.AddRedDotKeyMark(RedDotKey.GarageDecorate);
            Assert.True(both.GetRedDotDisplayStatus());

            // Two marks need two removals; clearing drops them all at once.
            dots.RemoveRedDotKeyMark(RedDotKey.FriendInvite);
            Assert.True(either.GetRedDotDisplayStatus() && both.GetRedDotDisplayStatus());
            dots.RemoveRedDotKeyMark(RedDotKey.FriendInvite);
            Assert.False(both.GetRedDotDisplayStatus());
            Assert.True(either.GetRedDotDisplayStatus());
            dots.ClearRedDotKeyMark(RedDotKey.GarageDecorate);
            Assert.False(either.GetRedDotDisplayStatus());
            // Six calls give five entries. Every add reports True, even a repeated one, while the
            // first removal, which leaves one mark and both dots lit, reports nothing.
            Assert.Equal(new[] { "FriendInvite=True", "FriendInvite=True", "GarageDecorate=True", "FriendInvite=False", "GarageDecorate=False" }, changes);
        }
        finally
        {
            RedDotManager.OnUpdateRedDotKey -= record;
        }
    }

    [Fact]
    public void TheFriendsTabsRedDotShowsWhileAFriendRequestWaitsAndGoesOnceTheRequestsAreSeen()
    {
        UnityEngine.Application.persistentDataPath = PlayerRun.NewDataFolder();
        // The shared config's red-dot table, as the backend hands it on.
        var shared = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(Path.Combine(GamePlayer.Game.RepoRoot, "stubs", "Server", "data", "shared.json")));
        CloudPlayerPrefs.SharedInstance.SetString("RedDotConfig", shared["RedDotConfig"].ToJsonString());
        var dots = Singleton<RedDotManager>.Instance;
        // Init runs after the config is stored in cloud prefs. FriendInvite is then cleared so its
        // count starts at zero.
        dots.OnSingletonInit();
        dots.ClearRedDotKeyMark(RedDotKey.FriendInvite);
        var tab = new UnityEngine.GameObject("FRIEND");
        // The object is inactive while the trigger is added and given id 1. Unity therefore runs
        // the trigger's Awake and OnEnable only on activation, with the id already set.
        tab.SetActive(false);
        var trigger = tab.AddComponent<RedDotTrigger>();
        trigger.id = 1;
        tab.SetActive(true);
        try
        {
            Assert.False(trigger.redDotObject.activeSelf);
            // A friend request comes (SocialEvents), then the request list is opened (FriendScrollFriends).
            dots.AddRedDotKeyMark(RedDotKey.FriendInvite);
            Assert.True(trigger.redDotObject.activeSelf);
            dots.AddRedDotKeyMark(RedDotKey.GarageDecorate);
            dots.ClearRedDotKeyMark(RedDotKey.FriendInvite);
            // Trigger 1 follows FriendInvite: a GarageDecorate mark alone does not keep its dot
            // lit.
            Assert.False(trigger.redDotObject.activeSelf);
            // Clears the other key too, leaving the shared manager at zero.
            dots.ClearRedDotKeyMark(RedDotKey.GarageDecorate);
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(tab);
        }
    }

    [Fact]
    public void TheMainMenuOpensAClaimableSignInDayFirstThenThePayEventAndTheCupOnceADayEachFromTheirLevel()
    {
        UnityEngine.Application.persistentDataPath = PlayerRun.NewDataFolder();
        var manager = ActivityManager.Instance;
        // The manager's private activity map is reached by reflection, so the test can set exactly
        // the activities it wants.
        var running = (Dictionary<ActivityType, BaseActivity>)typeof(ActivityManager)
            .GetField("_activities", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(manager);
        // Parses the JSON into the activity and files it under its type, replacing any earlier
        // activity of that type.
        Action<BaseActivity, string> add = (activity, json) =>
        {
            activity.Parse(SimpleJson.SimpleJson.DeserializeObject<JsonObject>(json));
            running[activity.type] = activity;
        };
        // The economy response, which the level checks read, is saved here and put back in
        // finally.
        var latest = EconomyHelper.LatestResponse;
        try
        {
            running.Clear();
            add(new SignInActivity(), "{\"type\":1,\"id\":101,\"day\":2,\"status\":2,\"reward\":[{\"type\":1,\"num\":300},{\"type\":1,\"num\":500},{\"type\":2,\"num\":5}]}");
            add(new PayActivity(), "{\"type\":3,\"id\":201,\"st\":0,\"et\":0,\"status\":1,\"reward\":[],\"condition\":{\"openLevel\":3}}");
            add(new FootBallWorldCupActivity(), "{\"type\":4,\"id\":301,\"status\":1,\"openTimeStamp\":3600}");
            EconomyHelper.LatestResponse = new JsonObject { { "xp", new JsonObject { { "level", 2 } } } };
            var sign = manager.GetActivityInfoByType<SignInActivity>(ActivityType.SignIn);
            // The record's day 2 becomes the current day index. The canReward assert shows that
            // status 2 is the claimable state.
            Assert.Equal(2, sign.currentDayIndex);
            Assert.True(sign.canReward);
            // Asked twice, the manager returns SignIn both times: a claimable day is offered
            // again, unlike the events below.
            Assert.Equal(ActivityType.SignIn, manager.GetShowActivity());
            Assert.Equal(ActivityType.SignIn, manager.GetShowActivity());

            // Claimed today: below the events' level nothing opens.
            add(new SignInActivity(), "{\"type\":1,\"id\":101,\"day\":2,\"status\":3,\"reward\":[{\"type\":1,\"num\":300}]}");
            // At level 2 neither the pay event, with its openLevel of 3, nor the cup opens.
            Assert.Equal(ActivityType.None, manager.GetShowActivity());
            EconomyHelper.LatestResponse = new JsonObject { { "xp", new JsonObject { { "level", 3 } } } };
            // At level 3 each event is offered once: pay first, then the cup, then nothing.
            Assert.Equal(ActivityType.Pay, manager.GetShowActivity());
            Assert.Equal(ActivityType.FootBallWorldCup, manager.GetShowActivity());
            Assert.Equal(ActivityType.None, manager.GetShowActivity());
        }
        finally
        {
            // Empties the shared map and restores the saved response for later tests.
            running.Clear();
            EconomyHelper.LatestResponse = latest;
        }
    }
}
