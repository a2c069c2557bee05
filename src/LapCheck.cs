// Counts a car's checkpoints and laps: checkpoints must be passed in order; passing the first one again ends a lap.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LapCheck : MonoBehaviour
{
    public static event Action<LapCheck, Checkpoint> OnCheckpoint;
    public static event Action<LapCheck> OnFinishedLap;

    public ArcadeCarController car;
    public int CurrentLap;
    public float TotalTime;
    public Checkpoint LastCheckpoint;
    int _next = 1;

    public void SetLap(int lap)
    {
        CurrentLap = lap;
    }

    void FixedUpdate()
    {
        if (Race.Instance == null || Race.Instance.RaceState != Race.State.STARTED || SceneReferences.Instance == null) return;
        // Another player's car: its laps are counted by its owner and come with its state (SetLap).
        if (car != null && !car.IsLocal()) return;
        TotalTime += Time.fixedDeltaTime;
        List<Checkpoint> cps = SceneReferences.Instance.Checkpoints;
        if (cps.Count == 0) return;
        int idx = _next % cps.Count;
        Checkpoint cp = cps[idx];
        if ((cp.transform.position - transform.position).sqrMagnitude > cp.radius * cp.radius) return;
        LastCheckpoint = cp;
        _next++;
        if (OnCheckpoint != null) OnCheckpoint(this, cp);
        if (idx == 0)
        {
            CurrentLap++;
            if (OnFinishedLap != null) OnFinishedLap(this);
        }
    }
}
