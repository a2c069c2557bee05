// One league: its number, names, trophies needed and its pictures.
using UnityEngine;

[System.Serializable]
public class LeagueDef
{
    public string leagueID;
    public int leagueNumber;
    public string leagueName;
    public string leagueRules;
    public int requiredTrophies;
    public Sprite leagueIcon;
    public Sprite leagueGFX;
    public Sprite leagueBG;
    public Sprite newSprite;
}
