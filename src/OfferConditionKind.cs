// Why a video offer is suggested: the player ran out of coins or diamonds.
public enum OfferConditionKind
{
    OUT_OF_COINS,
    OUT_OF_DIAMONDS
}
