// GENERATED SKELETON (game: type of GameManager.GlobalSettings / GameManager.Instance.Settings (synthetic name - the real type name is not visible in the sources)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class GameManagerSettings
{
    public string CarName;
    public dynamic[] Ghosts;
    public bool GhostViewMode;
    public bool IsMultiplayer;
    public int LapCount;
    public GameManager.RaceType raceType;
    public dynamic SceneName;
}
