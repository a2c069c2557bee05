// Difficulty settings of one AI opponent: how it boosts, steers, catches up and how upgraded its car is.
using System;

[Serializable]
public class AIDef
{
    public float boostUsage;
    public float difficulty;
    public float looseSteering;
    public float rubberband;
    public float upgrades;
}
