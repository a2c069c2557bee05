// GENERATED SKELETON (game data) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class CupDef
{
    public string cupName;
    public string description;
    public List<TrackDef> tracks;
}
