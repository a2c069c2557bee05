// A room invitation sent to a friend as JSON: who invites, to which room, with which password.
using System;

[Serializable]
public class InviteInfo
{
    public int playerId;
    public string name;
    public string fb;
    public string sc;
    public int lv;
    public int rank;
    public string region;
    public string roomid;
    public string password;
}
