// GENERATED SKELETON (game data) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class LevelTrackSave
{
    public int showPos;
    public int stars;
    public int trackID;
}
