// GENERATED SKELETON (game (compared with Race.State in 2 files; see internal gaps)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public enum RaceState
{
    Loading,
    RUNNING
}
