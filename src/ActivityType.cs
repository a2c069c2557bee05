// Kinds of server-driven activities; the number is the "type" the activity data carries.
public enum ActivityType
{
    None = 0,
    SignIn = 1,
    SpecialOffer = 2,
    Pay = 3,
    FootBallWorldCup = 4
}
