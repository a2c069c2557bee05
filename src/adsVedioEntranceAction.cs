// What happened at a video ad entrance (analytics "entrance_action").
public enum adsVedioEntranceAction
{
    EntranceAction_None = 0,
    EntranceAction_Show = 1,
    EntranceAction_Click = 2
}
