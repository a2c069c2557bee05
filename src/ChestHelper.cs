// Finds the player's pending chests in the latest economy reply and claims them through the economy commands.
using System;
using System.Collections.Generic;
using SimpleJson;

/// <summary>
/// Reads the chests array of EconomyHelper.LatestResponse. LoadChest builds Chest from the first
/// eligible entry, and ClaimChest sends that entry's index, so LoadChest must succeed before
/// ClaimChest or Chest is null.
/// </summary>
public class ChestHelper
{
    public static string CareerSack = "career_sack";
    public static string MatchmakingChest = "matchmaking";
    public static string LeageUpChest = "leagueUp";
    public static string LevelUpChest = "levelUp";
    public static string SpecialOfferChest = "specialOffer";
    /// <summary>
    /// Same value as SpecialOfferChest.
    /// </summary>
    public static string SpecialOfferChests = "specialOffer";
    public static string BonusChests = "bonus";
    /// <summary>
    /// A comma-separated group; Sources splits it so any of these four sources matches.
    /// </summary>
    public static string AfterRaceChests = "career_chest,career_sack,matchmaking,dailychallenge";

    // Chests set aside for this rewards run (by their save record); cleared by ResetChests.
    static readonly List<JsonObject> _skipped = new List<JsonObject>();

    readonly Action<string, string> onError;

    public ChestHelperChest Chest { get; private set; }

    public ChestHelper(Action<string, string> onError)
    {
        this.onError = onError;
    }

    static JsonArray Chests()
    {
        return EconomyHelper.LatestResponse.GetArray("chests") ?? new JsonArray();
    }

    /// <summary>
    /// Splits every group on commas with no trimming: ["matchmaking", "bonus,levelUp"] gives
    /// matchmaking, bonus, levelUp, while "a, b" would give " b".
    /// </summary>
    static List<string> Sources(IEnumerable<string> groups)
    {
        List<string> list = new List<string>();
        foreach (string g in groups)
        {
            list.AddRange(g.Split(','));
        }
        return list;
    }

    /// <summary>
    /// Returns the first entry in array order that is unclaimed, not set aside and from a listed
    /// source, or -1 if none is. The index counts claimed entries too, because it is the position
    /// in the full array.
    /// </summary>
    static int Find(IEnumerable<string> groups)
    {
        List<string> sources = Sources(groups);
        JsonArray chests = Chests();
        for (int i = 0; i < chests.Count; i++)
        {
            JsonObject c = chests[i] as JsonObject;
            if (c != null && !c.GetBool("claimed", false) && !_skipped.Contains(c) && sources.Contains(c.GetString("source", string.Empty)))
            {
                return i;
            }
        }
        return -1;
    }

    public static bool HasChest(string group)
    {
        return Find(new[] { group }) >= 0;
    }

    /// <summary>
    /// Behaves exactly like HasChest.
    /// </summary>
    public static bool ContainsChest(string group)
    {
        return HasChest(group);
    }

    /// <summary>
    /// Sets aside every special-offer chest, claimed or not, so Find passes over them until
    /// ResetChests.
    /// </summary>
    public static void RemoveSpecialOfferChest()
    {
        foreach (object o in Chests())
        {
            JsonObject c = o as JsonObject;
            if (c != null && c.GetString("source", string.Empty) == SpecialOfferChest && !_skipped.Contains(c))
            {
                _skipped.Add(c);
            }
        }
    }

    public static void ResetChests()
    {
        _skipped.Clear();
    }

    public bool LoadChest(string[] groups)
    {
        int index = Find(groups);
        if (index < 0)
        {
            Chest = null;
            return false;
        }
        JsonObject c = (JsonObject)Chests()[index];
        ChestHelperChest chest = new ChestHelperChest();
        chest.index = index;
        chest.chestSource = c.GetString("source", string.Empty);
        // Only the "bonus" source gives BONUS; every other source, including special offers, is
        // treated as SACK.
        chest.type = chest.chestSource == BonusChests ? ChestType.BONUS : ChestType.SACK;
        chest.startCount = c.GetInt("startcount", 0);
        chest.isUpgraded = c.GetBool("isUpgraded", false);
        int coins = c.GetInt("coins", 0);
        int diamonds = c.GetInt("diamonds", 0);
        // Zero or missing amounts add no item. Items are ordered gold, diamonds, then parts.
        if (coins > 0)
        {
            chest.chestItems.Add(new ChestItem { type = ChestItemType.GOLD, value = coins });
        }
        if (diamonds > 0)
        {
            chest.chestItems.Add(new ChestItem { type = ChestItemType.PREMIUM, value = diamonds });
        }
        foreach (object o in c.GetArray("parts") ?? new JsonArray())
        {
            // Each part entry must be a JSON object, or the cast throws.
            JsonObject p = (JsonObject)o;
            ChestItem item = new ChestItem { type = ChestItemType.PART, value = p.GetInt("part", 0), carName = p.GetString("car", string.Empty) };
            // A duplicate part is marked as not new, and its "coins" value becomes a gold item
            // given in its place.
            if (p.GetBool("isDuplicate", false))
            {
                item.isNew = false;
                item.duplicateValue = p.GetInt("coins", 0);
                item.toSellItem = new ChestItem { type = ChestItemType.GOLD, value = item.duplicateValue };
            }
            chest.chestItems.Add(item);
        }
        Chest = chest;
        return true;
    }

    public void ClaimChest(Action done)
    {
        // isVideoUpgrade is not set by LoadChest, so it carries whatever the caller assigned to
        // Chest.
        JsonObject param = new JsonObject { { "index", Chest.index }, { "upgrade", Chest.isUpgraded }, { "video", Chest.isVideoUpgrade } };
        EconomyHelper.Send("chest", param, response =>
        {
            // The error goes to onError with a localized title; done runs after both success and
            // failure.
            if (!response.success && onError != null)
            {
                onError(I2.Loc.ScriptLocalization.Get("ERROR"), response.json.GetString("error", string.Empty));
            }
            if (done != null)
            {
                done();
            }
        });
    }
}
