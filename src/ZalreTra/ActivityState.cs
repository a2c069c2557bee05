// GENERATED SKELETON (ZalreTra social [ns guessed]) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace ZalreTra
{
    public static partial class ActivityState
    {
        public const int CustomRaceWaitingRoom = 0;
    }
}

