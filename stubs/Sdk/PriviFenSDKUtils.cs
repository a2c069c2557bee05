// GENERATED SKELETON (maker's SDK wrapper (global class)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class PriviFenSDKUtils
{
    public static PriviFenSDKUtils Instance;
    public virtual int getBonusTimesEveryday() { return default; }
    public virtual bool getBooleanValue(int a0, string a1, string a2, bool a3) { return default; }
    public virtual int getIntValue(int a0, string a1, string a2, int a3) { return default; }
    public virtual dynamic getLimitResMemory() { return default; }
    public virtual int getRoomPlayCountDown() { return default; }
    public virtual int getShowBonusInCareerIndex() { return default; }
    public virtual int getShowDoubleGiftIndex() { return default; }
    public virtual int getShowDoubleGiftMCCABTest() { return default; }
    public virtual int getShowMultiHandHideCondition() { return default; }
    public virtual bool isRequestInterstitalBeforeRace() { return default; }
    public virtual bool isShowBonusByVideoReady() { return default; }
    public static partial class SingletonHolder
    {
        public static dynamic instance_context;
    }
}
