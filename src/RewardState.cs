// Which rewards screen to open: race rewards, XP level-up or a special offer.
public enum RewardState
{
    Race,
    Xp,
    SpecialOffer
}
