// State of the current special offer for the player.
public enum SpecialOfferStatus
{
    None,
    Purchased
}
