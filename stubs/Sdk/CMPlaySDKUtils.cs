// GENERATED SKELETON (Cheetah Mobile (CMPlay) SDK wrapper (global class)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class CMPlaySDKUtils
{
    public static CMPlaySDKUtils Instance;
    public virtual bool isRequestInterstitalBeforeRace() { return default; }
}
