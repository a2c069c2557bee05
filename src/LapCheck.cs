// GENERATED SKELETON (game race) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class LapCheck : UnityEngine.MonoBehaviour
{
    public static event Action<LapCheck, Checkpoint> OnCheckpoint;
    public static event Action<LapCheck> OnFinishedLap;
    public ArcadeCarController car;
    public int CurrentLap;
    public float TotalTime;
}
