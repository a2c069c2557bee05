/*
 * Runs the in-app purchase flow on Unity IAP: registers the products configured in inappList,
 * receives store callbacks, validates receipts locally and completes purchases through the game
 * server. ProcessPurchase is the store's entry point. It queues purchases made before backend
 * login, which OnBackendLogin replays once login succeeds. Validated purchases go to
 * OnServerPurchase, which confirms the transaction only after the server accepts the receipt and
 * returns an updated economy. OnDealPurchase is a separate path that confirms a validated purchase
 * without a server call. Results go out through the static OnPurchase and OnPurchaseWithJson
 * events, and economy analytics come from per-product reward and price values in CloudPlayerPrefs.
 */
using System;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class InappHelper : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Serialized product entry. name is the product id that the store and the rest of this class
    /// use, and each platform id maps to that name.
    /// </summary>
    [Serializable]
    public class InappItem
    {
        public string name;
        public ProductType producType;
        public ProductType producTypeApple;
        public string googlePlayId;
        public string windowsPhoneId;
        public string appleStoreId;
    }

    public class SubscriptionInfo
    {
        public PurchaseEventArgs e;
        public DateTime time = DateTime.Now;

        public SubscriptionInfo(PurchaseEventArgs e)
        {
            this.e = e;
        }
    }

    /// <summary>
    /// Raised with the product and whether the purchase succeeded. OnPurchaseWithJson also carries
    /// the server response, or an empty object on failure.
    /// </summary>
    public static event System.Action<Product, bool> OnPurchase;
    public static event System.Action<Product, bool, JsonObject> OnPurchaseWithJson;

    public static InappHelper Instance;

    public bool IsInitialized { get; private set; }

    /// <summary>
    /// Null until OnInitialized runs. GetProduct guards against that, but TryPurchase and the
    /// confirmation paths assume it is set.
    /// </summary>
    private IStoreController controller;

    public List<InappItem> inappList = new List<InappItem>();

    /// <summary>
    /// Purchases that arrived before backend login; each stays pending with the store until it is
    /// replayed.
    /// </summary>
    private List<PurchaseEventArgs> nonValidatedPurchases = new List<PurchaseEventArgs>();

    /// <summary>
    /// Only the first instance becomes the singleton, initializes purchasing and listens for
    /// backend login; later instances do neither. Their OnDestroy unsubscribe is harmless, because
    /// removing an absent handler does nothing.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            InitIAP();

            Backend.OnLogin += OnBackendLogin;
        }
    }

    void OnDestroy()
    {
        Backend.OnLogin -= OnBackendLogin;
    }

    /// <summary>
    /// Replays each queued purchase through ProcessPurchase and then empties the queue. A failed
    /// login keeps the queue for a later attempt.
    /// </summary>
    void OnBackendLogin(bool success)
    {
        if (success)
        {
            foreach (var p in nonValidatedPurchases)
            {
                ProcessPurchase(p);
            }
            nonValidatedPurchases.Clear();
        }
    }

    void InitIAP()
    {
        Debug.Log("InitIAP");
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        foreach (var item in inappList)
        {
            // Registers the product under item.name with its Google Play, WinRT and Apple App
            // Store ids. producType is used for every platform here.
            builder.AddProduct(item.name, item.producType, new IDs{
                { item.googlePlayId, GooglePlay.Name },
                { item.windowsPhoneId, WinRT.Name },
                { item.appleStoreId, AppleAppStore.Name }
            });
        }
        // Initialization is asynchronous; the store reports back through OnInitialized or
        // OnInitializeFailed on this object.
        UnityPurchasing.Initialize(this, builder);
    }

    public Product GetProduct(string id)
    {
        return controller != null ? controller.products.WithID(id) : null;
    }

    /// <summary>
    /// Returns the store's localized price text, or "-" before initialization or when the id is
    /// unknown.
    /// </summary>
    public string GetProductPrice(string id)
    {
        var product = GetProduct(id);
        return product != null && product.metadata != null ? product.metadata.localizedPriceString : "-";
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.IsInitialized = true;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("Unity IAP init failed: " + error.ToString());
    }

    /// <summary>
    /// Completes a purchase without contacting the game server. After local receipt validation it
    /// confirms the transaction, raises OnPurchase only and reports analytics. A null event, a
    /// missing product or a receipt that fails validation is logged and ignored, and the
    /// transaction stays unconfirmed.
    /// </summary>
    public void OnDealPurchase(PurchaseEventArgs e)
    {
        if (e == null || e.purchasedProduct == null || !ValidatePurchase(e.purchasedProduct))
        {
            Debug.Log("Not giving reward for invalid purchase.");
            return;
        }
        UnityEngine.Debug.Log("---------------------ProcessPurchase------------------------ result.success");
        controller.ConfirmPendingPurchase(e.purchasedProduct);
        if (OnPurchase != null)
        {
            OnPurchase(e.purchasedProduct, true);
        }
        UnityEngine.Debug.Log("---------------------ProcessPurchase------------------------ 1");
        // Per-product values are read from the keys "<id>_reward" and "<id>_price". Each analytics
        // event is sent only when its value is positive, so missing keys send nothing.
        int reward = CloudPlayerPrefs.SharedInstance.GetInt(e.purchasedProduct.definition.id + "_reward", 0);
        int price = CloudPlayerPrefs.SharedInstance.GetInt(e.purchasedProduct.definition.id + "_price", 0);
        if (price > 0)//消费数据
            Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.Economy, InfocEconomy.GetEconomyInfocDatas(1, price, string.Empty, 0, e.purchasedProduct.definition.id, 10));
        if (reward > 0)//获得数据
            Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.Economy, InfocEconomy.GetEconomyInfocDatas(2, reward, string.Empty, 0, e.purchasedProduct.definition.id, 10));

    }

    bool AddSubscription(PurchaseEventArgs e)
    {
        return false;
    }

    /// <summary>
    /// Sends the product id and receipt to the server, and only a successful reply confirms the
    /// transaction. A rejected or failed call leaves it pending with the store and shows the
    /// purchase error popup.
    /// </summary>
    void OnServerPurchase(PurchaseEventArgs e)
    {
        EconomyHelper.Inapp(e.purchasedProduct.definition.id, e.purchasedProduct.receipt, result =>
        {
            if (result.success)
            {
                UnityEngine.Debug.Log("---------------------ProcessPurchase------------------------ result.success");

                // Finish transaction in store. Also saves on unity side that this transaction is made.
                controller.ConfirmPendingPurchase(e.purchasedProduct);

                {
                    // The server's "economy" object replaces the cached economy wholesale between
                    // readJson and writeJson, and its messages are cleared before saving.
                    Singleton<NetCacheDataManager>.Instance.readJson("ProcessPurchase");
                    Singleton<NetCacheDataManager>.Instance.getEconomy().initWithJsonObject(result.json.GetJson("economy"));
                    Singleton<NetCacheDataManager>.Instance.getEconomy().messages.Clear();
                    Singleton<NetCacheDataManager>.Instance.writeJson(false, "ProcessPurchase");
                }

                SoundManager.Instance.PlaySound("PURCHASE");

                if (OnPurchase != null)
                {
                    OnPurchase(e.purchasedProduct, true);
                }
                if (OnPurchaseWithJson != null)
                {
                    OnPurchaseWithJson(e.purchasedProduct, true, result.json);
                }
                UnityEngine.Debug.Log("---------------------ProcessPurchase------------------------ 1");
                int reward = CloudPlayerPrefs.SharedInstance.GetInt(e.purchasedProduct.definition.id + "_reward", 0);
                int price = CloudPlayerPrefs.SharedInstance.GetInt(e.purchasedProduct.definition.id + "_price", 0);
                if (price > 0)//消费数据
                    Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.Economy, InfocEconomy.GetEconomyInfocDatas(1, price, string.Empty, 0, e.purchasedProduct.definition.id, 10));
                if (reward > 0)//获得数据
                    Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.Economy, InfocEconomy.GetEconomyInfocDatas(2, reward, string.Empty, 0, e.purchasedProduct.definition.id, 10));
            }
            else
            {
                UnityEngine.Debug.Log("---------------------ProcessPurchase------------------------ error");
                PopupController.Instance.ShowPlainText(I2.Loc.ScriptLocalization.Get("SHOP"), I2.Loc.ScriptLocalization.Get("PURCHASE_EXCEPTION"),
                    ok => { }, true, true);
            }
        });
    }

    /// <summary>
    /// Store callback for every purchase, including ones restored at startup. It always returns
    /// Pending; completion happens later through ConfirmPendingPurchase. Exceptions are logged
    /// rather than passed back to the store.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        UnityEngine.Debug.Log("---------------------ProcessPurchase------------------------");
        try
        {
            // Without a backend session the server cannot check the receipt, so the purchase waits
            // in nonValidatedPurchases for OnBackendLogin.
            if (!Backend.HasLoggedIn)
            {
                Debug.Log("Add purchase to validation queue, wait for backend login: " + e.purchasedProduct.definition.id);
                nonValidatedPurchases.Add(e);
                return PurchaseProcessingResult.Pending;
            }

            if (ValidatePurchase(e.purchasedProduct))
            {
                if (!AddSubscription(e))
                {
                    OnServerPurchase(e);
                }
            }
            else
            {
                Debug.Log("Not giving reward for invalid purchase.");
            }
        }
        catch (Exception exc)
        {
            Debug.LogError("ProcessPurchase exception: " + exc.Message);
        }
        return PurchaseProcessingResult.Pending;
    }

    /// <summary>
    /// Accepts the product only when the cross-platform validator decodes its receipt and at least
    /// one decoded receipt has the same product id. Receipts for other ids are logged and skipped,
    /// and a security exception from the validator makes the result false.
    /// </summary>
    bool ValidatePurchase(Product product)
    {
        bool valid = true;
        valid = false;

        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);
        try
        {
            IPurchaseReceipt[] result = validator.Validate(product.receipt);
            foreach (IPurchaseReceipt r in result)
            {
                if (r.productID == product.definition.id)
                {
                    valid = true;
                    break;
                }
                else
                {
                    Debug.LogError("Trying to validate purchase for " + product.definition.id + " with receipt from " + r.productID);
                }
            }
        }
        catch (IAPSecurityException e)
        {
            Debug.LogError("Invalid receipt");
            Debug.LogError(e.Message);
            valid = false;
        }
        return valid;
    }

    /// <summary>
    /// Broadcasts the failure on both events, so listeners on either one learn of it; the JSON
    /// variant gets an empty object.
    /// </summary>
    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        Debug.LogError("Purchase failed: " + r.ToString());
        if (OnPurchase != null)
        {
            OnPurchase(item, false);
        }
        if (OnPurchaseWithJson != null)
        {
            OnPurchaseWithJson(item, false, new JsonObject());
        }
    }

    /// <summary>
    /// Requires completed initialization, since controller is used without a null check. The
    /// outcome arrives later through ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    public void TryPurchase(string id)
    {
        controller.InitiatePurchase(id);
    }

    /// <summary>
    /// Reads the same "&lt;id&gt;_reward" and "&lt;id&gt;_price" keys as the analytics reporting,
    /// with a caller-supplied default.
    /// </summary>
    public int GetReward(string id, int defaultVal)
    {
        return CloudPlayerPrefs.SharedInstance.GetInt(id + "_reward", defaultVal);
    }
    public int GetPrice(string id, int defaultVal)
    {
        return CloudPlayerPrefs.SharedInstance.GetInt(id + "_price", defaultVal);
    }
}
