// GENERATED SKELETON (game) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class CareerPartRewardConfig
{
    public static CareerPartRewardConfig Instance;
    public virtual UnlockCarPart getUnlockPartByTrack(int a0) { return default; }
}
