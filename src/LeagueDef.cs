// GENERATED SKELETON (game data) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class LeagueDef
{
    public UnityEngine.Sprite leagueBG;
    public UnityEngine.Sprite leagueGFX;
    public UnityEngine.Sprite leagueIcon;
    public string leagueID;
    public dynamic leagueName;
    public int leagueNumber;
    public dynamic leagueRules;
    public UnityEngine.Sprite newSprite;
    public int requiredTrophies;
}
