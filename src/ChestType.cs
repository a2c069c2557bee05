// Chest look shown when opening: a sack (career/race) or a bonus chest.
public enum ChestType
{
    SACK,
    BONUS
}
