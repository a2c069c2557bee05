// Client side of the player economy: sends economy commands (answered locally by NetCheckCommand, a purchase's receipt by the game server) and keeps the latest economy reply.
using System;
using System.Collections.Generic;
using SimpleJson;

public class EconomyHelper
{
    /// <summary>
    /// Apply replaces it and never merges into it; it starts empty, so every getter returns its
    /// default until the first reply.
    /// </summary>
    public static JsonObject LatestResponse = new JsonObject();
    public static event Action OnEconomyChanged;

    /// <summary>
    /// The reply object that the cached helpers were built from.
    /// </summary>
    static JsonObject _handlersOf;
    static readonly Dictionary<string, IntervalHelper> _handlers = new Dictionary<string, IntervalHelper>();

    /// <summary>
    /// Missing keys read as 0.
    /// </summary>
    public static int Coins { get { return LatestResponse.GetInt("coins", 0); } }
    public static int Diamonds { get { return LatestResponse.GetInt("diamonds", 0); } }
    public static int Rank { get { return LatestResponse.GetInt("rank", 0); } }
    /// <summary>
    /// Level defaults to 1 when the reply has no xp section.
    /// </summary>
    public static int Level { get { return Section("xp").GetInt("level", 1); } }
    public static bool isPurchases { get { JsonArray p = LatestResponse.GetArray("purchases"); return p != null && p.Count > 0; } }

    static JsonObject Section(string key)
    {
        // Never returns null, so chained reads need no checks.
        return (LatestResponse != null ? LatestResponse.GetJson(key) : null) ?? new JsonObject();
    }

    // Takes the economy out of a reply ("economy", or "player.economy" for a login reply) and tells the listeners.
    internal static void Apply(Backend.JsonResponse response)
    {
        if (response == null || response.json == null)
        {
            return;
        }
        JsonObject econ = null;
        // A top-level "economy" wins over "player.economy".
        if (response.json.ContainsKey("economy"))
        {
            econ = response.json.GetJson("economy");
        }
        else if (response.json.ContainsKey("player") && response.json.GetJson("player").ContainsKey("economy"))
        {
            econ = response.json.GetJson("player").GetJson("economy");
        }
        // A reply without an economy leaves the balances and the listeners untouched.
        if (econ == null)
        {
            return;
        }
        LatestResponse = econ;
        if (OnEconomyChanged != null)
        {
            OnEconomyChanged();
        }
    }

    internal static void Send(string action, JsonObject param, Action<Backend.JsonResponse> callback)
    {
        // The route and the command name both come from the action, so "upgrade" goes to
        // "/economy/upgrade"; a null param is sent as an empty object.
        NetCheckCommand.Instance.oparateCommand("/economy/" + action, action, param ?? new JsonObject(), response =>
        {
            // Apply runs before the caller's callback, so the callback already sees the new
            // balances.
            Apply(response);
            if (callback != null)
            {
                callback(response);
            }
        });
    }

    public static void Upgrade(string car, int type, Action<Backend.JsonResponse> callback)
    {
        Send("upgrade", new JsonObject { { "car", car }, { "type", type } }, callback);
    }

    public static void Skin(string car, string skin, Action<Backend.JsonResponse> callback)
    {
        // The skin is sent under the "type" key.
        Send("skin", new JsonObject { { "car", car }, { "type", skin } }, callback);
    }

    public static void Unlock(string car, int part, Action<Backend.JsonResponse> callback)
    {
        Send("unlock", new JsonObject { { "car", car }, { "type", part } }, callback);
    }

    public static void FreeDiamonds(Action<Backend.JsonResponse> callback)
    {
        Send("freeDiamonds", new JsonObject { { "type", "video" } }, callback);
    }

    public static void ConsumeChestOpenVideo()
    {
        Send("chestOpenVideo", new JsonObject { { "type", "video" } }, null);
    }

    public static void PurchaseTire(int id, Action<Backend.JsonResponse> callback)
    {
        // The id both indexes the manager's list and is the value the save stores.
        PurchaseDecorate("tires", id, (DecorateBase)TireMarkManager.Instance.TireMark[id], callback);
    }

    public static void PurchaseNitro(int id, Action<Backend.JsonResponse> callback)
    {
        PurchaseDecorate("nitros", id, (DecorateBase)NitroManager.Instance.Nitros[id], callback);
    }

    // Decorations have no economy command: they are bought with diamonds against the local save and kept in its user config list.
    static void PurchaseDecorate(string key, int id, DecorateBase item, Action<Backend.JsonResponse> callback)
    {
        NetCacheDataManager cache = Singleton<NetCacheDataManager>.Instance;
        // The price shown, which the cloud may have overridden (DecorateBase).
        int price = item.price;
        // A price equal to the balance succeeds: 30 diamonds buy a price of 30 and leave 0.
        bool ok = cache.getDiamond() >= price;
        if (ok)
        {
            cache.setDiamond(cache.getDiamond() - price);
            JsonArray owned = cache.GetUserConfigData(key) as JsonArray ?? new JsonArray();
            // Buying an owned item again does not add it to the list a second time.
            if (!OwnsDecorate(key, id))
            {
                owned.Add(id);
            }
            cache.SetUserConfigData(key, owned);
        }
        // Whether or not the purchase succeeds, the reply is built from the save's current
        // economy, so Apply always raises OnEconomyChanged.
        JsonObject reply = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(new JsonObject { { "economy", cache.getEconomyJsonObject() } }.ToString());
        reply.Add("status", ok ? "ok" : "error");
        // A failure is reported as status "error" with code 400, a success as "ok" with 200.
        Backend.JsonResponse response = new Backend.JsonResponse(reply, "/economy/" + key, ok ? 200 : 400);
        Apply(response);
        if (callback != null)
        {
            callback(response);
        }
    }

    // Whether the save's list of bought decorations ("tires", "nitros") holds this one.
    public static bool OwnsDecorate(string key, int id)
    {
        JsonArray owned = Singleton<NetCacheDataManager>.Instance.GetUserConfigData(key) as JsonArray;
        if (owned == null)
        {
            return false;
        }
        foreach (object o in owned)
        {
            // Convert.ToInt32 lets an id stored as any numeric type match.
            if (Convert.ToInt32(o) == id)
            {
                return true;
            }
        }
        return false;
    }

    // A purchase's receipt goes to the game server, which verifies it and answers with the economy that holds the purchase.
    public static void Inapp(string productId, string receipt, Action<Backend.JsonResponse> callback)
    {
        // There is no Apply here: the callback gets the server's reply as it is.
        Backend.Instance.Request("/economy/inapp", new JsonObject { { "product", productId }, { "receipt", receipt } }, callback);
    }

    public static void Refresh(Action<Backend.JsonResponse> callback)
    {
        Backend.Instance.Refresh(callback);
    }

    public static IntervalHelper GetChestBoost() { return GetHandler("chestBoost"); }
    public static IntervalHelper GetChestOpenVideos() { return GetHandler("openChestVideos"); }
    public static IntervalHelper GetFreeDiamonds() { return GetHandler("freeDiamonds"); }
    public static IntervalHelper GetFreeDisconnects() { return GetHandler("freeDisconnects"); }

    // A ranked race left before its result with a free disconnect: the backend takes it, and the save keeps what it left.
    public static void UseFreeDisconnect()
    {
        Backend.Instance.MatchLeave(MatchmakingHelper.Instance.GameId, response =>
        {
            // Only a successful reply that holds a "freeDisconnects" object changes anything.
            JsonObject left = response.success ? response.json.GetJson("freeDisconnects") : null;
            if (left == null)
            {
                return;
            }
            IntervalHandler handler = Singleton<NetCacheDataManager>.Instance.getEconomy().freeDisconnectsHandler;
            handler.parse(left);
            // The cap is reset to the fixed maximum after parsing.
            handler.maxValue = IntervalHandler.FreeDisconnectMaxValue;
            Singleton<NetCacheDataManager>.Instance.writeJson(false, "UseFreeDisconnect");
            // After saving, a refresh fetches the backend's economy.
            Refresh(null);
        });
    }

    // One helper per handler and economy reply, so local changes (e.g. an expired boost) last until the next reply.
    static IntervalHelper GetHandler(string key)
    {
        // Apply always replaces LatestResponse, so the first call after a new reply rebuilds every
        // helper; edits made inside the current reply keep them.
        if (!ReferenceEquals(_handlersOf, LatestResponse))
        {
            _handlers.Clear();
            _handlersOf = LatestResponse;
        }
        IntervalHelper helper;
        if (!_handlers.TryGetValue(key, out helper))
        {
            helper = new IntervalHelper(Section(key));
            _handlers[key] = helper;
        }
        return helper;
    }

    // Client view of a refilling allowance as written by IntervalHandler.getResponseData.
    public class IntervalHelper
    {
        public int maxValue;
        public bool infiniteValue;
        public bool isInfiniteTimed;
        public DateTime infiniteEnds;
        readonly long intervalSeconds;
        readonly long lastUpdate;
        readonly long lastValue;
        readonly int extraValue;

        public IntervalHelper(JsonObject json)
        {
            // At least 1, so the divisions below never divide by zero.
            intervalSeconds = Math.Max(1, json.GetLong("intervalSeconds", 1));
            // Without lastUpdate, the elapsed time starts at zero.
            lastUpdate = json.GetLong("lastUpdate", Now());
            lastValue = json.GetLong("lastValue", 0);
            maxValue = (int)json.GetLong("maxValue", 0);
            extraValue = json.GetInt("extraValue", 0);
            infiniteValue = json.GetBool("infiniteValue", false);
            long ends = json.GetLong("infiniteValueEnds", 0);
            // The infinity is timed only when an end is given; that end is read as Unix
            // milliseconds in local time, and otherwise it is DateTime.MaxValue.
            isInfiniteTimed = infiniteValue && ends != 0;
            infiniteEnds = isInfiniteTimed ? DateTimeOffset.FromUnixTimeMilliseconds(ends).LocalDateTime : DateTime.MaxValue;
        }

        static long Now()
        {
            return U2.TimeUtils.GetTimeStamp() / 1000;
        }

        long TimeSpent()
        {
            // A lastUpdate ahead of the clock counts as no time passed.
            return Math.Max(0, Now() - lastUpdate);
        }

        public int getValue()
        {
            // Each full interval adds one, capped at maxValue: lastValue 2, extraValue 0, an
            // interval of 600 and 1500 elapsed give 2 + 2 = 4, below a cap of 5.
            long value = lastValue + extraValue + TimeSpent() / intervalSeconds;
            return (int)Math.Min(value, maxValue);
        }

        public float getTimeLeft()
        {
            // Time left until the next increment: with 1500 elapsed on an interval of 600, it is
            // 600 - 300 = 300.
            return intervalSeconds - TimeSpent() % intervalSeconds;
        }
    }
}
