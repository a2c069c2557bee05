// GENERATED SKELETON (game) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class LevelSaveMgr
{
    public virtual void DeleteLevel(int a0) { }
    public virtual void FinishCareerRaceRepair(int a0, int a1, int a2, Action<dynamic, dynamic> a3) { }
    public virtual LevelTrackSave GetTrackSave(int a0) { return default; }
    public virtual bool IsNewRecord(int a0) { return default; }
}
