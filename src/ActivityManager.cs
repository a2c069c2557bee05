// Keeps the running activities: server ones (sign-in, pay bundle, football cup) fetched from the backend, the special offer run locally; routes rewards and activity purchases.
using System;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Holds at most one activity per ActivityType. The sign-in, pay and football cup entries are
/// replaced on every data reply; the special offer entry is only added or dropped by
/// RefreshSpecialOffer.
/// </summary>
public class ActivityManager : SingletonMono<ActivityManager>
{
    public static event Action OnRefresh;
    public static event Action<int> OnReward;

    readonly Dictionary<ActivityType, BaseActivity> _activities = new Dictionary<ActivityType, BaseActivity>();
    /// <summary>
    /// Many public methods call Init, so this flag keeps the purchase and economy handlers from
    /// being subscribed more than once.
    /// </summary>
    bool _init;
    /// <summary>
    /// Blocks overlapping data requests. The reply callback clears it on both success and failure.
    /// </summary>
    bool _requesting;
    /// <summary>
    /// Holds a purchase that some activity handles for one frame. Update dispatches it without a
    /// reply unless OnPurchaseWithJson for the same product arrives first and clears it, so each
    /// purchase is dispatched once.
    /// </summary>
    Product _dealtProduct;

    public override void OnSingletonInit()
    {
        Init();
    }

    void Init()
    {
        if (_init)
        {
            return;
        }
        _init = true;
        InappHelper.OnPurchase += OnPurchase;
        InappHelper.OnPurchaseWithJson += OnPurchaseWithJson;
        EconomyHelper.OnEconomyChanged += RefreshSpecialOffer;
        RefreshSpecialOffer();
    }

    void OnDestroy()
    {
        InappHelper.OnPurchase -= OnPurchase;
        InappHelper.OnPurchaseWithJson -= OnPurchaseWithJson;
        EconomyHelper.OnEconomyChanged -= RefreshSpecialOffer;
    }

    // A purchase granted without the server (InappHelper.OnDealPurchase) raises only OnPurchase; the server path raises both in the same call.
    void Update()
    {
        if (_dealtProduct != null)
        {
            // Cleared before Dispatch so the next Update does not dispatch the same product again.
            Product product = _dealtProduct;
            _dealtProduct = null;
            Dispatch(product, true, null);
        }
    }

    void OnPurchase(Product product, bool success)
    {
        // Failed purchases, and products that no activity accepts, are never held.
        if (success && IsCanDealPurchase(product))
        {
            _dealtProduct = product;
        }
    }

    void OnPurchaseWithJson(Product product, bool success, JsonObject json)
    {
        // The server reply for the held product has arrived, so the reply-less dispatch in Update
        // is dropped and only this dispatch, with the JSON, runs.
        if (_dealtProduct == product)
        {
            _dealtProduct = null;
        }
        Dispatch(product, success, json);
    }

    void Dispatch(Product product, bool success, JsonObject json)
    {
        // Iterates a copy, because a handler that adds or removes activities would otherwise
        // change the dictionary during the foreach and make it throw.
        foreach (BaseActivity activity in new List<BaseActivity>(_activities.Values))
        {
            if (activity.IsCanDealPurchase(product))
            {
                activity.OnPurchaseWithResponse(product, success, json);
            }
        }
    }

    public T GetActivityInfoByType<T>(ActivityType type) where T : BaseActivity
    {
        Init();
        BaseActivity activity;
        // A stored activity of another class than T also gives null.
        return _activities.TryGetValue(type, out activity) ? activity as T : null;
    }

    // The activity result of a purchase reply (1 rewarded, 0 not enough diamonds, -1 closed, -2 not previewed); a purchase granted locally has no reply and counts as rewarded.
    public int GetActivityResult(JsonObject json)
    {
        if (json == null)
        {
            return 1;
        }
        JsonObject activity = json.GetJson("activity");
        // A reply with a nested "activity" object is read from its "result"; otherwise the
        // top-level "activityResult" is used. A missing field gives -1 either way.
        return activity != null ? activity.GetInt("result", -1) : json.GetInt("activityResult", -1);
    }

    // The activity to pop up on the main menu: an unclaimed sign-in day, then the pay bundle and the football cup once a day each.
    public ActivityType GetShowActivity()
    {
        Init();
        SignInActivity sign = GetActivityInfoByType<SignInActivity>(ActivityType.SignIn);
        if (sign != null && sign.canReward && sign.dayRewardList.Count > 0)
        {
            return ActivityType.SignIn;
        }
        int level = EconomyHelper.Level;
        PayActivity pay = GetActivityInfoByType<PayActivity>(ActivityType.Pay);
        // The opening level defaults to 3 when the shared prefs lack it. MarkShown comes last in
        // the condition and records today as shown, so it only records a day once every other
        // check has passed. Asking again the same day skips this activity.
        if (pay != null && IsOpen(pay.status) && level >= CloudPlayerPrefs.SharedInstance.GetInt(ActivityUtils.Key_ActivityOpeningLevel_Pay, 3)
            && MarkShown(ActivityUtils.Key_PayActivity_Show, pay.id))
        {
            return ActivityType.Pay;
        }
        FootBallWorldCupActivity cup = GetActivityInfoByType<FootBallWorldCupActivity>(ActivityType.FootBallWorldCup);
        if (cup != null && IsOpen(cup.status) && level >= CloudPlayerPrefs.SharedInstance.GetInt(ActivityUtils.Key_ActivityOpeningLevel_FootBall, 3)
            && MarkShown(ActivityUtils.Key_FootBallActivity_Show, cup.id))
        {
            return ActivityType.FootBallWorldCup;
        }
        return ActivityType.None;
    }

    static bool IsOpen(ActivityStatus status)
    {
        return status == ActivityStatus.NotReceive || status == ActivityStatus.CanReceive;
    }

    static bool MarkShown(string key, int id)
    {
        // The mark is the activity id joined to today's local date in yyyyMMdd form. A new
        // activity id or a new day therefore no longer matches and allows one more showing.
        string mark = id + "_" + DateTime.Now.ToString("yyyyMMdd");
        if (PlayerPrefs.GetString(key, string.Empty) == mark)
        {
            return false;
        }
        PlayerPrefs.SetString(key, mark);
        return true;
    }

    public bool IsCanDealPurchase(Product product)
    {
        Init();
        // True as soon as any current activity accepts the product; with no activities it is
        // false.
        foreach (BaseActivity activity in _activities.Values)
        {
            if (activity.IsCanDealPurchase(product))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsSpecialOfferShow()
    {
        Init();
        // Refreshed first so the answer follows the current rank; a negative time span hides the
        // offer.
        RefreshSpecialOffer();
        SpecialOfferActivity offer = GetActivityInfoByType<SpecialOfferActivity>(ActivityType.SpecialOffer);
        return offer != null && offer.SpecialOfferInfo != null && offer.GetTimeSpan().Ticks >= 0;
    }

    public bool IsSpecialOfferTips()
    {
        // The tip shows only while the offer is visible and its status is still None.
        return IsSpecialOfferShow() && GetActivityInfoByType<SpecialOfferActivity>(ActivityType.SpecialOffer).SpecialOfferStatus == SpecialOfferStatus.None;
    }

    public void OnCallReward(int id)
    {
        if (OnReward != null)
        {
            OnReward(id);
        }
    }

    // Asks the backend for the running activities (id 0: all) and replaces the server ones with its list.
    public void OnSendActivityDatasRequest(int id)
    {
        Init();
        RefreshSpecialOffer();
        // The special offer is refreshed before this guard, so it updates even while a data
        // request is in flight.
        if (_requesting)
        {
            return;
        }
        _requesting = true;
        Backend.Instance.Request("/activity/data", new JsonObject { { "id", id } }, response =>
        {
            _requesting = false;
            if (!response.success)
            {
                Debug.Log("ActivityManager: activity data not available");
                return;
            }
            // All three server types are released before parsing, so a type missing from the reply
            // disappears.
            foreach (ActivityType type in new[] { ActivityType.SignIn, ActivityType.Pay, ActivityType.FootBallWorldCup })
            {
                Remove(type);
            }
            // A reply without "activities" yields an empty list, which leaves no server activities
            // at all.
            JsonArray list = response.json.GetArray("activities") ?? new JsonArray();
            foreach (object o in list)
            {
                JsonObject json = o as JsonObject;
                // Entries that are not objects, or whose type Create does not know, are skipped;
                // an entry without "type" is read as 0.
                BaseActivity activity = json == null ? null : Create((ActivityType)json.GetInt("type", 0));
                if (activity == null)
                {
                    continue;
                }
                activity.Parse(json);
                // A second entry of the same type in one reply releases the first and replaces it.
                Remove(activity.type);
                _activities[activity.type] = activity;
                if (activity.isNeedCache)
                {
                    // Activities that ask for caching keep their raw entry in the cloud prefs
                    // under their own key.
                    CloudPlayerPrefs.Instance.SetString(activity.cacheKey, json.ToString());
                }
            }
            if (OnRefresh != null)
            {
                OnRefresh();
            }
        });
    }

    static BaseActivity Create(ActivityType type)
    {
        switch (type)
        {
            case ActivityType.SignIn:
                return new SignInActivity();
            case ActivityType.Pay:
                return new PayActivity();
            case ActivityType.FootBallWorldCup:
                return new FootBallWorldCupActivity();
        }
        return null;
    }

    void Remove(ActivityType type)
    {
        BaseActivity old;
        if (_activities.TryGetValue(type, out old))
        {
            _activities.Remove(type);
            old.Release();
        }
    }

    // Claims an activity reward: args are the activity id and 1 for a video-doubled claim. The backend confirms, the reward goes into the local save.
    public void OnSendActivityRewardRequest(object[] args)
    {
        // args[0] is required; a missing args[1], or any value other than 1, means a normal claim.
        int id = Convert.ToInt32(args[0]);
        bool doubled = args.Length > 1 && Convert.ToInt32(args[1]) == 1;
        Backend.Instance.Request("/activity/reward", new JsonObject { { "id", id }, { "double", doubled ? 1 : 0 } }, response =>
        {
            if (!response.success)
            {
                PopupController.Instance.ShowPlainText(I2.Loc.ScriptLocalization.Get("ERROR"), I2.Loc.ScriptLocalization.Get("WAITING_FOR_SERVER"), null, true, true);
                return;
            }
            SignInActivity sign = GetActivityInfoByType<SignInActivity>(ActivityType.SignIn);
            // A reward is granted locally only when the claimed id is the sign-in activity and its
            // current day index is inside dayRewardList. For example, a 50-gold day claimed with
            // the video becomes 100 coins.
            if (sign != null && sign.id == id && sign.currentDayIndex >= 0 && sign.currentDayIndex < sign.dayRewardList.Count)
            {
                RewardData reward = sign.dayRewardList[sign.currentDayIndex];
                Grant(reward.itemType, reward.itemNum * (doubled ? 2 : 1));
                // Stops GetShowActivity from offering sign-in again before fresh data arrives.
                sign.canReward = false;
            }
            // Runs after the grant so the client economy picks up the new coins. Listeners are
            // notified next, then the activity data is fetched again.
            EconomyHelper.Refresh(null);
            OnCallReward(id);
            OnSendActivityDatasRequest(id);
        });
    }

    internal static void Grant(ItemType type, int amount)
    {
        NetCacheDataManager cache = Singleton<NetCacheDataManager>.Instance;
        // The cache is read before the change and written after it. Only Gold and Diamond change
        // anything; other item types write the cache back unchanged.
        cache.readJson("activityReward");
        if (type == ItemType.Gold)
        {
            cache.addCoin(amount);
        }
        else if (type == ItemType.Diamond)
        {
            cache.addDiamond(amount);
        }
        cache.writeJson(false, "activityReward");
    }

    // The special offer follows the player's trophies: the offer of the current arena, then, after a random pause, a missed one again.
    void RefreshSpecialOffer()
    {
        // Nothing changes until LocalDataManager exists.
        if (LocalDataManager.Instance == null)
        {
            return;
        }
        // Reuses the stored offer so its state carries over between refreshes; a new one is made
        // only when none is stored.
        SpecialOfferActivity offer = GetActivityInfoByTypeRaw() ?? new SpecialOfferActivity();
        offer.Update(EconomyHelper.Rank);
        if (offer.SpecialOfferInfo == null)
        {
            // An update that yields no offer info removes the entry, so IsSpecialOfferShow returns
            // false.
            _activities.Remove(ActivityType.SpecialOffer);
            return;
        }
        _activities[ActivityType.SpecialOffer] = offer;
    }

    SpecialOfferActivity GetActivityInfoByTypeRaw()
    {
        BaseActivity activity;
        // Does not call Init, so RefreshSpecialOffer can use it while Init is still running.
        return _activities.TryGetValue(ActivityType.SpecialOffer, out activity) ? activity as SpecialOfferActivity : null;
    }
}
