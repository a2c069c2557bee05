// GENERATED SKELETON (game data) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class AIDef
{
    public AIDef() { }
    public float boostUsage;
    public float difficulty;
    public float looseSteering;
    public float rubberband;
    public float upgrades;
}
