// GENERATED SKELETON (game (SingletonMono<>)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class DailyChallenge : UnityEngine.MonoBehaviour
{
    public virtual dynamic GetChallengeInfo() { return default; }
    public virtual bool SetFinishChallenge(float a0) { return default; }
}
