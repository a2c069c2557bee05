/*
 * Runs a new player's training race through the Player program and checks each tutorial step and
 * its touch. A second run then shows that the training is never offered again. In-process tests
 * build a started race with a TutorialManagerInFight and feed it tutorial items, to check that a
 * step waits for its pre-step and that a trigger starts its step on entry. InARace destroys the
 * race and the tutorial after each run, even when an assert fails.
 */
using UnityEngine;
using Xunit;

/// <summary>The training race of a new player from the start, and the rules its steps rest on: a step waits for its pre-step, a trigger fires on entry.</summary>
public class TrainingTests
{
    [Fact]
    public void ANewPlayersTrainingRaceShowsEachStepWaitsForItsTouchAndEndsInTheMenuForGood()
    {
        string data = PlayerRun.NewDataFolder();
        // Speed 4 runs the race faster. Every "until" waits up to its limit for the tutorial's
        // text, and each touch comes after a dump that shows the step still waiting.
        string output = PlayerRun.Play(data, "wait 15\ncall SplashMenuController.OnPlayButton\nspeed 4\n"
            + "until Welcome 20\nclick buttonSkip\nscreen\nclick buttonFinish\nuntil Tap to continue 10\nwait 2\nscreen\nclick TipOperate\n"
            + "until right side 30\nwait 3\nscreen\nhold right 0.3\nuntil nitro is full 40\nwait 3\nscreen\nhold boost 0.3\n"
            + "until left side 40\nwait 3\nscreen\nhold left 0.3\nuntil Training complete 40\nscreen\nwait 15\nscreen\n"
            + "call MenuStateController.OnBackButtonPressed\nwait 3\ncall MenuStateController.OnBackButtonPressed\nwait 3\nscreen\nquit\n");
        string[] screens = output.Split("> screen");
        Assert.Contains("GameManager: SINGLERACE on training with 2.Datsun", output);
        Assert.Contains("Tutorial/Talk/parent/text: Welcome to the training track! Let's learn to drive.", screens[1]);
        Assert.Contains("Tutorial/TipOperate/textTop: Touch the left or right half of the screen to steer.", screens[2]);
        // Each touch step still waits after 3 s, and ends with its touch.
        Assert.Contains("Tutorial/TargetInfo/Line1/_showInfo: A right turn: touch the right side of the screen.", screens[3]);
        Assert.Contains("Tutorial/TargetInfo/Line1/_showInfo: Your nitro is full: touch the top of the screen to boost!", screens[4]);
        Assert.Contains("Tutorial/TargetInfo/Line1/_showInfo: A left turn: touch the left side of the screen.", screens[5]);
        // For each touch, the typed command must appear in the output before the finish event of
        // its step: 3 for right, 5 for boost, 6 for left.
        foreach (var (touch, step) in new[] { ("hold right", 3), ("hold boost", 5), ("hold left", 6) })
            Assert.True(output.IndexOf("> " + touch) < output.IndexOf("ReceiveFinishTutorialEvent()  " + step), touch);
        Assert.Contains("Tutorial/finishTrainObj/Label: Training complete!", screens[6]);
        Assert.Contains("Total time (lap: 1) for Player", screens[6]);
        Assert.Contains("open menu:REWARDS", screens[6]);
        // The race's report carries one nitro use.
        Assert.Contains("nitro_usage=1&", screens[6]);
        // The car unlock is the garage's view of the car to build, with its part buttons; back leads on through the career to the main menu.
        Assert.Contains("menu: CAR_UNLOCK", screens[7]);
        Assert.Contains("garage/header/carName: Datsun", screens[7]);
        Assert.Contains("garage/unlockRoot/partRoot/ENGINE/button [button]", screens[7]);
        Assert.Contains("Previous: CAREER -> MAINMENU", output);
        Assert.Contains("menu: MAINMENU", screens[8]);
        // The finished training is saved as finishTrainScene = 1 in the player prefs on disk.
        Assert.Matches("\"finishTrainScene\": *1", System.IO.File.ReadAllText(System.IO.Path.Combine(data, "PlayerPrefs.json")));

        // The second run on the same folder skips training and opens the main menu.
        string second = PlayerRun.Play(data, "wait 15\ncall SplashMenuController.OnPlayButton\nwait 5\nscreen\nquit\n");
        Assert.DoesNotContain("on training", second);
        Assert.Contains("menu: MAINMENU", second);
    }

    static void Frames(int n)
    {
        // Runs n whole player-loop frames so physics and trigger callbacks happen.
        for (int i = 0; i < n; i++) PlayerLoop.RunFrame();
    }

    /// <summary>A started race with its tutorial manager; run, then everything is destroyed again.</summary>
    static void InARace(System.Action<TutorialManagerInFight> run)
    {
        var manager = new GameObject("GameManager");
        // The GameManager object stays inactive while it is made the instance.
        manager.SetActive(false);
        GameManager.Instance = manager.AddComponent<GameManager>();
        var race = new GameObject("Race").AddComponent<Race>();
        var tutorial = new GameObject("Tutorial").AddComponent<TutorialManagerInFight>();
        // The race starts after the tutorial manager exists.
        race.StartRace();
        try { run(tutorial); }
        finally
        {
            Object.DestroyImmediate(tutorial.gameObject);
            Object.DestroyImmediate(race.gameObject);
        }
    }

    static TutorialItem Step(int id, int preId, EnumTutorialType type, GameObject shown = null)
    {
        // Steps carry no texts, so only their type and shown object matter.
        return new TutorialItem { Id = id, preId = preId, tutorialType = type, obj = shown, textIds = new string[0] };
    }

    [Fact]
    public void AStepWaitsForItsPreStepToFinishAndRunsOnlyOnce()
    {
        InARace(tutorial =>
        {
            var sparkle = new GameObject("Sparkle");
            sparkle.SetActive(false);
            // The second step names the first as its pre-step and shows the sparkle when it runs.
            TutorialItem first = Step(1, 0, EnumTutorialType.MapAnimation), second = Step(2, 1, EnumTutorialType.Particle, sparkle);
            // Started out of order, the second step is held until the first one finishes.
            tutorial.ReceiveStartTutorialEvent(second);
            tutorial.ReceiveStartTutorialEvent(first);
            Assert.Equal(EnumTutorialAction.Active, tutorial.tutorialDictionary[1]);
            Assert.False(sparkle.activeSelf);
            tutorial.ReceiveFinishTutorialEvent(first);
            Assert.True(sparkle.activeSelf);
            Assert.Equal(EnumTutorialAction.Active, tutorial.tutorialDictionary[2]);
            // Started or finished, a step that doesn't repeat doesn't run again.
            sparkle.SetActive(false);
            tutorial.ReceiveStartTutorialEvent(second);
            tutorial.ReceiveFinishTutorialEvent(second);
            tutorial.ReceiveStartTutorialEvent(second);
            Assert.False(sparkle.activeSelf);
            Assert.Equal(EnumTutorialAction.Finish, tutorial.tutorialDictionary[2]);
            Object.DestroyImmediate(sparkle);
        });
    }

    [Fact]
    public void ATriggerStartsItsStepWhenTheCarsBodyEntersOnceAnEntry()
    {
        InARace(tutorial =>
        {
            var sparkle = new GameObject("Sparkle");
            sparkle.SetActive(false);
            var car = new GameObject("Car");
            car.AddComponent<Rigidbody>();
            // The car is put to sleep so it stays where the test places it.
            car.AddComponent<ArcadeCarController>().Sleep();
            var body = new GameObject("Body").AddComponent<BoxCollider>();
            body.transform.SetParent(car.transform, false);
            var gate = new GameObject("Trigger");
            gate.AddComponent<BoxCollider>().isTrigger = true;
            gate.transform.position = new Vector3(0f, 1f, 20f);
            // The trigger box is centred at z = 20 and 4 m deep, so it spans z 18 to 22, x −13 to
            // 13 and y −1 to 3. The car's unit body at x = 5 is inside it at z 19, 21 and 18.5.
            gate.transform.localScale = new Vector3(26f, 4f, 4f);
            var trigger = gate.AddComponent<TutorialTrigger>();
            trigger.tutorialItem = Step(3, 0, EnumTutorialType.Particle, sparkle);
            // With repetition on, the step runs again on every new entry.
            trigger.tutorialItem.repetition = true;
            void DriveTo(float z, bool entered)
            {
                car.transform.position = new Vector3(5f, 0f, z);
                // Three frames let physics report the entry before the check.
                Frames(3);
                Assert.Equal(entered, sparkle.activeSelf);
                // The sparkle is reset so the next position is judged on its own.
                sparkle.SetActive(false);
            }

            DriveTo(0f, false);
            DriveTo(19f, true);
            // At z 21 the body is still inside the box, so there is no new entry and no sparkle.
            DriveTo(21f, false);
            DriveTo(40f, false);
            // Leaving at 40 and coming back at 18.5 is a new entry, so the step runs again.
            DriveTo(18.5f, true);
            Object.DestroyImmediate(gate);
            Object.DestroyImmediate(car);
            Object.DestroyImmediate(sparkle);
        });
    }
}
