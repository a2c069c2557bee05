// GENERATED SKELETON (game activity) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class SpecialOfferActivity : BaseActivity
{
    protected override void SetActivityCacheInfo() { }
    public override void Parse(SimpleJson.JsonObject jsonObject) { }
    public override void Release() { }
    public virtual System.TimeSpan GetTimeSpan() { return default; }
    public bool IsMissSpecialOffer;
    public bool RewardAnimation;
    public SpecialOfferInfo SpecialOfferInfo;
    public SpecialOfferStatus SpecialOfferStatus;
}
