// The timed special offer of the player's arena, run on this device: its window, a missed offer coming back later, and the purchase record (kept in CloudPlayerPrefs).
using System;
using System.Collections.Generic;
using SimpleJson;
using U2;
using UnityEngine.Purchasing;

public class SpecialOfferActivity : BaseActivity
{
    public bool IsMissSpecialOffer;
    public bool RewardAnimation;
    public SpecialOfferInfo SpecialOfferInfo;
    public SpecialOfferStatus SpecialOfferStatus;

    /// <summary>
    /// UTC timestamps in seconds; Start sets the window to hours × 3600, and GetTimeSpan works from
    /// _end alone.
    /// </summary>
    long _start;
    long _end;
    /// <summary>
    /// An offer that ended unbought and the second from which it may come back; _missId 0 means
    /// none is waiting.
    /// </summary>
    int _missId;
    long _missAt;
    bool _loaded;
    /// <summary>
    /// Ids paid for, and ids already started from the arena table; both are saved, and a listed id
    /// never starts from the table again.
    /// </summary>
    readonly List<int> _bought = new List<int>();
    readonly List<int> _offered = new List<int>();

    protected override void SetActivityCacheInfo()
    {
        isNeedCache = true;
        cacheKey = ActivityUtils.Key_SpecialOffer_Cache;
        isRewardSate = false;
        type = ActivityType.SpecialOffer;
    }

    public TimeSpan GetTimeSpan()
    {
        return TimeUtils.GetTimeSpan(_end);
    }

    // Reads the saved offer record.
    public override void Parse(JsonObject jsonObject)
    {
        id = jsonObject.GetInt("id", 0);
        _start = jsonObject.GetLong("st", 0);
        _end = jsonObject.GetLong("et", 0);
        IsMissSpecialOffer = jsonObject.GetBool("miss", false);
        SpecialOfferStatus = (SpecialOfferStatus)jsonObject.GetInt("status", 0);
        _missId = jsonObject.GetInt("missId", 0);
        _missAt = jsonObject.GetLong("missAt", 0);
        ReadList(jsonObject, "bought", _bought);
        ReadList(jsonObject, "offered", _offered);
    }

    static void ReadList(JsonObject json, string key, List<int> list)
    {
        // Cleared first so a second Parse replaces the list instead of appending; a missing key
        // leaves it empty.
        list.Clear();
        JsonArray array = json.GetArray(key);
        if (array != null)
        {
            foreach (object o in array)
            {
                // Convert.ToInt32 accepts whatever numeric type the parser boxed each value as.
                list.Add(Convert.ToInt32(o));
            }
        }
    }

    void Save()
    {
        JsonArray bought = new JsonArray();
        foreach (int i in _bought) bought.Add(i);
        JsonArray offered = new JsonArray();
        foreach (int i in _offered) offered.Add(i);
        JsonObject json = new JsonObject
        {
            { "id", id }, { "st", _start }, { "et", _end }, { "miss", IsMissSpecialOffer }, { "status", (int)SpecialOfferStatus },
            { "missId", _missId }, { "missAt", _missAt }, { "bought", bought }, { "offered", offered }
        };
        // Written under the same cacheKey that Update reads back through Parse on its first call.
        CloudPlayerPrefs.Instance.SetString(cacheKey, json.ToString());
    }

    // Moves the offer on for the player's trophies: a running window stays; an unbought one that ran out comes back once after its miss interval;
    // otherwise the arena's offer starts when it was neither bought nor offered before.
    public void Update(int cup)
    {
        // The saved record is read once, on the first call, before any time check, so a restart
        // resumes the same window.
        if (!_loaded)
        {
            _loaded = true;
            Parse(CloudPlayerPrefs.Instance.GetJson(cacheKey));
        }
        long now = TimeUtils.GetUtcTimeStamp();
        bool changed = false;
        // The window has passed. If the offer was neither bought nor itself a returning miss, it
        // is queued to return GetMissIntervalByRandom hours after its end: end 1000 and 24 hours
        // give _missAt 1000 + 86400 = 87400.
        if (id > 0 && now > _end)
        {
            SpecialOfferInfo ended = LocalDataManager.Instance.GetSpecialOfferInfoById(id);
            if (SpecialOfferStatus == SpecialOfferStatus.None && !IsMissSpecialOffer && ended != null)
            {
                _missId = id;
                _missAt = _end + ended.GetMissIntervalByRandom() * 3600L;
            }
            // id 0 means no running offer, which lets the next block choose one in this same call.
            id = 0;
            changed = true;
        }
        if (id == 0)
        {
            SpecialOfferInfo next = LocalDataManager.Instance.GetSpecialOfferInfoByCup(cup);
            // The arena's offer wins over a waiting miss; since _offered only grows, each arena
            // offer starts at most once.
            if (next != null && !_bought.Contains(next.id) && !_offered.Contains(next.id))
            {
                Start(next.id, false, now, next.purchaseInterval);
                _offered.Add(next.id);
                changed = true;
            }
            else if (_missId > 0 && now >= _missAt && !_bought.Contains(_missId))
            {
                SpecialOfferInfo missed = LocalDataManager.Instance.GetSpecialOfferInfoById(_missId);
                if (missed != null)
                {
                    Start(missed.id, true, now, missed.purchaseInterval);
                }
                // Cleared even when the offer info is no longer found, so a miss is tried only
                // once.
                _missId = 0;
                changed = true;
            }
        }
        // Refreshed on every call, so SpecialOfferInfo is null whenever no offer runs, and
        // IsCanDealPurchase then rejects every product.
        SpecialOfferInfo = id > 0 ? LocalDataManager.Instance.GetSpecialOfferInfoById(id) : null;
        if (changed)
        {
            // Saved only on change, so polling Update while a window runs writes nothing.
            Save();
        }
    }

    void Start(int offerId, bool missed, long now, int hours)
    {
        id = offerId;
        IsMissSpecialOffer = missed;
        SpecialOfferStatus = SpecialOfferStatus.None;
        RewardAnimation = false;
        _start = now;
        // At least one hour: hours 0 or below give a 3600-second window; hours 48 give now +
        // 172800.
        _end = now + Math.Max(1, hours) * 3600L;
    }

    public override bool IsCanDealPurchase(Product product)
    {
        return SpecialOfferInfo != null && product != null && product.definition.id == SpecialOfferInfo.productId;
    }

    // A paid offer: the server reply already carries its economy; a purchase granted on the device gets coins, diamonds and the chest here.
    public override void OnPurchaseWithResponse(Product product, bool success, JsonObject json)
    {
        // Failed purchases, other products and a second report for an offer already Purchased all
        // return here, so rewards are not granted twice.
        if (!success || !IsCanDealPurchase(product) || SpecialOfferStatus == SpecialOfferStatus.Purchased)
        {
            return;
        }
        // Any result other than 1 shows the failure popup and leaves the offer unbought and
        // unsaved.
        if (SingletonMono<ActivityManager>.Instance.GetActivityResult(json) != 1)
        {
            PopupController.Instance.ShowPlainText(I2.Loc.ScriptLocalization.Get("ERROR"), I2.Loc.ScriptLocalization.Get("PURCHASE_FAILED"), null, true, true);
            return;
        }
        if (json == null)
        {
            ActivityManager.Grant(SpecialOfferInfo.itemType1, SpecialOfferInfo.itemValue1);
            ActivityManager.Grant(SpecialOfferInfo.itemType2, SpecialOfferInfo.itemValue2);
            Singleton<NetOparateChestCommand>.Instance.giveChest(0, true, ChestHelper.SpecialOfferChest, false);
            EconomyHelper.Refresh(null);
        }
        // Purchased and the _bought entry are saved together, so the offer can neither return as a
        // miss nor start again from the arena table.
        SpecialOfferStatus = SpecialOfferStatus.Purchased;
        RewardAnimation = true;
        _bought.Add(id);
        Save();
        OnEventReward(id);
    }

    public override void Release()
    {
        SpecialOfferInfo = null;
    }
}
