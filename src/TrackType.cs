// Road surface of a track triangle; asphalt is the default (0).
public enum TrackType
{
    ASPHALT,
    SNOW_OFFROAD
}
