// GENERATED SKELETON (game activity) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class SignInActivity : BaseActivity
{
    protected override void SetActivityCacheInfo() { }
    public override void Parse(SimpleJson.JsonObject jsonObject) { }
    public override void Release() { }
    public bool canReward;
    public int cellReward;
    public int currentDayIndex;
    public List<dynamic> dayRewardList;
}
