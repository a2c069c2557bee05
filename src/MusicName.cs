// Names of the music tracks in MusicConfig.
public enum MusicName
{
    MENU_MUSIC,
    MATCH_MAKING_MUSIC
}
