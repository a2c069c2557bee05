// GENERATED SKELETON (game) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class RankSystem
{
    public static RankSystem Instance;
    public static event Action OnHighscorePosted;
    public static event Action<bool, int> OnPlacementConfirmed;
    public static event Action<int> OnRankUpdate;
    public bool IsNewLocalRecord;
    public bool IsNewWorldRecord;
    public bool IsRankedGame;
    public bool RankReceived;
}
