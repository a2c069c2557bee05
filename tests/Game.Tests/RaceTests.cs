/*
 * Drives the game's Player program through typed scripts for a whole single race and for a pause,
 * and builds bare scenes in-process to check lap counting, the order of cars on the grid and the
 * order of the results. Scripted tests pass their script to PlayerRun.Play and split the output on
 * "> screen", so screens[n] is the dump taken by the n-th screen command and screens[0] is
 * everything before it. In-process tests create GameObjects inactive, set their fields, then
 * activate them. They step frames with PlayerLoop.RunFrame and destroy what they made at the end.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>Races from the start: a single race against the AI with the player steering by touch, pause, and the rules laps and places rest on.</summary>
public class RaceTests
{
    /// <summary>
    /// Shared script from launch to the single-race menu: wait for the splash, press play through
    /// the splash controller, then the SINGLE and SingleRaceButton buttons; each test appends its
    /// own commands.
    /// </summary>
    const string ToSingleRace = "wait 15\ncall SplashMenuController.OnPlayButton\nwait 3\nclick SINGLE/button\nwait 1\nclick SingleRaceButton\nwait 1\n";

    /// <summary>
    /// The player's touches round track01 (a stadium of two 60 m straights and two 25 m half
    /// circles, driven clockwise): from the grid to the first bend, then each bend taken in
    /// short presses on the right half of the screen.
    /// </summary>
    internal static string Drive(int bends)
    {
        // 5.25 s takes the car from the grid to the first bend before any touch.
        var s = new StringBuilder("wait 5.25\n");
        for (int b = 0; b < bends; b++)
        {
            // Each bend gets eight 0.21 s presses with 0.73 s gaps, about 7.5 s, then 5.7 s for
            // the straight. That is 13.22 s a bend, so Drive(6) scripts 5.25 + 6 × 13.22 ≈ 84.6 s.
            // Two bends make a lap of this stadium, so six bends cover the three laps below.
            for (int p = 0; p < 8; p++) s.Append("hold right 0.21\nwait 0.73\n");
            s.Append("wait 5.7\n");
        }
        return s.ToString();
    }

    [Fact]
    public void ASingleRaceAgainstThreeAIsRunsItsLapsToTheResultsAndBackToTheMenu()
    {
        // The first screen comes 1 s after GO!. Speed 4 is switched on after it for the driving,
        // and speed 1 is restored before the results are left.
        string output = PlayerRun.Play(GarageTests.Device(1000, 100, "2.Datsun"), ToSingleRace
            + "click TrackButton\nwait 1\nclick track01\nwait 1\nclick StartRaceButton\nuntil GO! 30\nwait 1\nscreen\nspeed 4\n"
            + Drive(6) + "wait 20\nscreen\nclick continueButton\nspeed 1\nwait 5\nscreen\nquit\n");
        string[] screens = output.Split("> screen");
        Assert.Contains("GameManager: SINGLERACE on track01 with 2.Datsun", output);
        // Taken 1 s after GO!, the first dump shows the first of three laps and a race clock in
        // its second second.
        Assert.Contains("UI/hud/Info/Frame/Lap: LAP 1/3", screens[1]);
        Assert.Matches(@"UI/hud/Info/Frame/Position: [1-4]/4", screens[1]);
        Assert.Contains("UI/hud/Info/Frame/RaceTime: 0:01.", screens[1]);
        foreach (string bot in new[] { "Bot 1", "Bot 2", "Bot 3" }) Assert.Contains("Total time (lap: 3) for " + bot, output);
        Assert.Contains("Total time (lap: 3) for Player", output);
        // Only the first and fourth result lines are checked for a time in m:ss.fff; the two
        // middle lines only need a name.
        Assert.Matches(@"UI/resultsRoot/results: 1\. .+  \d:\d\d\.\d\d\d\n2\. .+\n3\. .+\n4\. .+  \d:\d\d\.\d\d\d", screens[2]);
        // The rewards menu may open before or after the results dump, so both dumps are searched.
        Assert.Contains("open menu:REWARDS", screens[2] + screens[3]);
        Assert.Contains("menu: SINGLE_RACE", screens[3]);
    }

    [Fact]
    public void ARaceCanBePausedResumedAndLeftForTheMenuWithoutRewards()
    {
        string output = PlayerRun.Play(GarageTests.Device(1000, 100, "2.Datsun"), ToSingleRace
            + "click StartRaceButton\nuntil GO! 30\nwait 2\nclick PauseButton\nscreen\nwait 2\nscreen\nclick ResumeButton\nwait 2\nscreen\n"
            + "click PauseButton\nclick ExitButton\nwait 5\nscreen\nquit\n");
        string[] screens = output.Split("> screen");
        // Pulls the RaceTime text out of one dump so that two dumps can be compared.
        string Time(string screen) => System.Text.RegularExpressions.Regex.Match(screen, @"RaceTime: (\S+)").Groups[1].Value;
        Assert.Contains("UI/PauseMenu/window/ResumeButton [button]", screens[1]);
        // Two dumps taken 2 s apart while paused must show the same race time; after resume, the
        // next dump must show a different one.
        Assert.Equal(Time(screens[1]), Time(screens[2]));
        Assert.DoesNotContain("UI/PauseMenu/window", screens[3]);
        Assert.NotEqual(Time(screens[2]), Time(screens[3]));
        // Leaving through the pause menu's ExitButton must never open the rewards menu.
        Assert.DoesNotContain("open menu:REWARDS", output);
        Assert.Contains("menu: SINGLE_RACE", screens[4]);
    }

    static void Frames(int n)
    {
        // Runs n whole player-loop frames, so triggers and Update get their turn after a teleport.
        for (int i = 0; i < n; i++) PlayerLoop.RunFrame();
    }

    [Fact]
    public void ALapCountsOnlyWhenTheCheckpointsArePassedInOrderAndTheLineIsCrossedAgain()
    {
        var track = new GameObject("SceneReferences");
        // The track stays inactive until the spline and the checkpoints are in place, so its
        // components only activate once the layout is complete.
        track.SetActive(false);
        var refs = track.AddComponent<SceneReferences>();
        refs.DefaultSpline = new GameObject("Road").AddComponent<Spline>();
        refs.DefaultSpline.UpdateRealPoints();
        // Four gates on the corners of a 100 m square; gate 0 also stands for the start/finish
        // line.
        var gates = new[] { new Vector3(0, 0, 0), new Vector3(100, 0, 0), new Vector3(100, 0, 100), new Vector3(0, 0, 100) };
        foreach (Vector3 p in gates)
        {
            var gate = new GameObject("Checkpoint").AddComponent<Checkpoint>();
            gate.transform.SetParent(refs.CheckpointsRoot, false);
            gate.transform.position = p;
        }
        track.SetActive(true);
        var manager = new GameObject("GameManager");
        manager.SetActive(false);
        GameManager.Instance = manager.AddComponent<GameManager>();
        // The race runs two laps, with a single bot in the room.
        GameManager.GlobalSettings.LapCount = 2;
        GameRoom.CurrentRoom = new GameRoom("lap test");
        GameRoom.CurrentRoom.Players.Add(new MyPlayer(MyPlayer.Type.BOT));
        var race = new GameObject("Race").AddComponent<Race>();
        race.StartRace();
        // The lap checker of a new car; the test moves this checker directly instead of driving
        // the car.
        var lap = new GameObject("Car").AddComponent<ArcadeCarController>().lapCheck;
        void Visit(params int[] order)
        {
            foreach (int i in order)
            {
                lap.transform.position = gates[i];
                // Two frames at each gate give the checker time to register it before the next
                // jump.
                Frames(2);
            }
        }

        // Gate 1 is skipped, so coming back to the line counts nothing.
        Visit(0, 2, 3, 0);
        Assert.Equal(0, lap.CurrentLap);
        // Gate 2 is missing this time, so there is still no lap.
        Visit(1, 3, 0);
        Assert.Equal(0, lap.CurrentLap);
        // Gate 1 from the previous call, then 2, 3 and the line, completes a lap: the out-of-order
        // 3 and 0 in between did not cancel gate 1.
        Visit(2, 3, 0);
        Assert.Equal(1, lap.CurrentLap);
        // After a lap, the last checkpoint is the line's own checkpoint.
        Assert.Same(refs.Checkpoints[0], lap.LastCheckpoint);
        Visit(1, 2, 3, 0);
        Assert.Equal(2, lap.CurrentLap);
        foreach (var go in new[] { track, manager, race.gameObject, lap.gameObject }) Object.DestroyImmediate(go);
    }

    [Fact]
    public void AtTheStartCarsArePlacedByTheirWayAlongTheRoadBehindTheLineAndAcrossIt()
    {
        var track = new GameObject("SceneReferences");
        track.SetActive(false);
        var refs = track.AddComponent<SceneReferences>();
        refs.DefaultSpline = new GameObject("Road").AddComponent<Spline>();
        // The road's points run 30 m apart along -x, starting at the line at the origin.
        refs.DefaultSpline.Points = new System.Collections.Generic.List<Vector3> { Vector3.zero, new Vector3(-30, 0, 0), new Vector3(-60, 0, 0), new Vector3(-90, 0, 0) };
        refs.DefaultSpline.UpdateRealPoints();
        track.SetActive(true);
        // The line is the road's first point; the grid is behind it (x above 0), the road runs towards -x.
        var cars = new[] { new Vector3(12, 0, 4), new Vector3(-14, 0, 0), new Vector3(6, 0, -4), new Vector3(-3, 0, 4) }.Select(p =>
        {
            var car = new GameObject("Car");
            car.AddComponent<Rigidbody>();
            car.transform.position = p;
            return car.AddComponent<ArcadeCarController>();
        }).ToList();
        Frames(2);
        // Expected from most to least progress: the car at -14 is past the line, -3 just past it,
        // then 6 and 12 behind it. The z offsets do not change the order.
        Assert.Equal(new[] { -14f, -3f, 6f, 12f }, cars.OrderByDescending(c => c.GetRaceProgress()).Select(c => c.transform.position.x));
        foreach (var car in cars) Object.DestroyImmediate(car.gameObject);
        Object.DestroyImmediate(refs.DefaultSpline.gameObject);
        Object.DestroyImmediate(track);
    }

    [Fact]
    public void FinishersArePlacedByTimeAndRacersStillOnTheTrackAfterThem()
    {
        // Me is a separate player, so none of the four bots below is the local player; the bots
        // get ids -1 to -4.
        MyPlayer.Me = new MyPlayer(MyPlayer.Type.PLAYER);
        ResultsHelper.Instance = null;
        var results = new GameObject("Results").AddComponent<ResultsHelper>();
        var racers = new[] { "Slow", "Running", "Fast", "Also running" }.Select((n, i) => new MyPlayer(MyPlayer.Type.BOT) { ID = -(i + 1), Username = n }).ToList();
        results.Results.Clear();
        foreach (MyPlayer racer in racers) results.Results.Add(new ResultsHelper.Item(racer));
        // Only Slow (80 s) and Fast (65.5 s) have a total time; the other two are still racing.
        racers[0].TotalTime = 80f;
        racers[2].TotalTime = 65.5f;
        string order = string.Join(",", results.GetSortedList().Select(r => r.Username));
        // Racers still running keep their order by rank, then id.
        Assert.Equal("Fast,Slow,Also running,Running", order);
        // Placements count from 0: Fast, the quickest finisher, is 0 and Slow is 1.
        Assert.Equal(0, results.GetPlacement(racers[2]));
        Assert.Equal(1, results.GetPlacement(racers[0]));
        Object.DestroyImmediate(results.gameObject);
    }
}
