// Analytics table "specialoffer": special offers bought (offer id).
using System.Collections.Generic;

public class InfocSpecialOffer : InfocBase
{

    protected override void SetTableName()
    {
        _androidTableName = "specialoffer";
        _iosTableName = "ios_specialoffer";
    }

    protected override void SetInfocKeys()
    {
        _infocKeys = new List<string> { "offer_id" };
    }
}
