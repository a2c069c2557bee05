// A career result waiting to be repaired on the server: track, its position in the career and the stars won.
using System;

[Serializable]
public class LevelTrackSave
{
    public int trackID;
    public int showPos;
    public int stars;
}
