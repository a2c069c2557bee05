// GENERATED SKELETON (game chests) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class ChestHelper
{
    public ChestHelper(Action<string, string> a0) { }
    public static string AfterRaceChests;
    public static string BonusChests;
    public static string CareerSack;
    public static bool ContainsChest(dynamic a0) { return default; }
    public static bool HasChest(dynamic a0) { return default; }
    public static string LeageUpChest;
    public static string LevelUpChest;
    public static string MatchmakingChest;
    public static void RemoveSpecialOfferChest() { }
    public static void ResetChests() { }
    public static string SpecialOfferChest;
    public static string SpecialOfferChests;
    public ChestHelperChest Chest { get; set; }
    public virtual void ClaimChest(Action a0) { }
    public virtual bool LoadChest(string[] a0) { return default; }
}
