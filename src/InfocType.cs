// Analytics tables the InfocManager can upload to.
public enum InfocType
{
    PayActivity,
    Connection,
    DropItem,
    CarPart,
    Economy,
    Report,
    Room,
    SignIn,
    SpecialOffer,
    ErrorReprot,
    FootBallWorldCup,
    NetCheckReport,
    HotUpdate,
    Training,
    CheckAllOKDelay
}
