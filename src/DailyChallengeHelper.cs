// GENERATED SKELETON (game) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class DailyChallengeHelper
{
    public static DailyChallengeHelper Instance;
    public static event Action OnFetchCompleted;
    public string CarName;
    public bool FetchCompleted;
    public bool HasCompleted;
    public bool IsDailyChallenge;
    public virtual bool IsTimelimitExceeded(dynamic a0) { return default; }
    public dynamic LevelName;
    public virtual void OnRankUpdate(int a0) { }
    public virtual void OpenGame() { }
    public int SecondsLeft;
    public dynamic TargetTime;
}
