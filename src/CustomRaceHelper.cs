// GENERATED SKELETON (game) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class CustomRaceHelper
{
    public static CustomRaceHelper Instance;
    public bool IsCustomRace;
    public virtual void SetRoomSettings() { }
    public float StartGameTimeLeft;
    public float StartGameTimer;
}
