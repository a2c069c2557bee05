// GENERATED SKELETON (game data) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class InviteInfo
{
    public InviteInfo() { }
    public string fb;
    public int lv;
    public string name;
    public string password;
    public int playerId;
    public int rank;
    public string region;
    public string roomid;
    public string sc;
}
