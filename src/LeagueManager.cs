// GENERATED SKELETON (game) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class LeagueManager
{
    public static LeagueManager Instance;
    public virtual LeagueDef GetCurrentLeague() { return default; }
    public virtual int GetCurrentLeagueID() { return default; }
    public virtual int GetCurrentRank() { return default; }
    public virtual LeagueDef GetLeague(int a0) { return default; }
    public virtual int GetLeagueID(int a0) { return default; }
    public virtual LeagueDef GetNextLeague() { return default; }
    public virtual int GetPreviousRank() { return default; }
    public virtual bool IsLastLeague() { return default; }
    public List<LeagueDef> leagues;
}
