// GENERATED SKELETON (game) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public enum MusicName
{
    MATCH_MAKING_MUSIC,
    MENU_MUSIC
}
