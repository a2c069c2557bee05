// GENERATED SKELETON (game analytics) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public enum InfocType
{
    CarPart,
    CheckAllOKDelay,
    Connection,
    DropItem,
    Economy,
    ErrorReprot,
    FootBallWorldCup,
    HotUpdate,
    NetCheckReport,
    PayActivity,
    Report,
    Room,
    SignIn,
    SpecialOffer,
    Training
}
