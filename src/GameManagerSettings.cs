// Settings of the race being started: mode, track scene, car, laps and ghosts to race against.
public class GameManagerSettings
{
    public GameManager.RaceType raceType;
    public bool IsMultiplayer;
    public string SceneName;
    public string CarName;
    public int LapCount = 3;
    public bool GhostViewMode;
    public Highscore[] Ghosts;
}
