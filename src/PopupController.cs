/*
 * Drives one persistent modal popup. Each public Show method first resets every content root and
 * button through DisableContent, turns on one content root and fills it, sets up the Yes/No
 * buttons, calls the private Show to enable the canvas and camera and slide the stripe in, and
 * then stores the caller's callback. OnYesButton and OnNoButton hide the popup and then pass true
 * or false to that stored callback. The static ForceKeepOpen flag blocks both new popups and Hide.
 * CheckMessages reads server messages, marks each new one in cloud prefs, and turns the last new
 * one into a currency, bundle or text popup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using VallaNex;
using System;
using SimpleJson;
using I2.Loc;

public class PopupController : MonoBehaviour
{
    private static PopupController _instance;
    /// <summary>
    /// Falls back to a scene search when read before Awake has run; Awake then assigns the
    /// component itself.
    /// </summary>
    public static PopupController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PopupController>();
            }

            return _instance;
        }
        private set {
            _instance = value;
        }
    }

    /// <summary>
    /// Static, so the text typed before the last Yes press outlives the popup and stays until the
    /// next Yes press overwrites it.
    /// </summary>
    public static string LastInput;

    /// <summary>
    /// The panel that slides horizontally: Show brings it from x 1500 to x 0, and Hide sends it to
    /// x -1500 and then deactivates it.
    /// </summary>
    public GameObject stripe;
    public GameObject InputEater;
    public GameObject FadeBackground;
    public GameObject normalBG;
    public GameObject normalBGForName;
    public GameObject specialBG;
    public Text popupHeader;
    public Text plainMessage;
    public Button bundleButton;
    public Button YesButton;
    public Button NoButton;
    public Button NoButton2;
    public InputField inputField;
    public InputField inputFieldName;
    public Image yesIcon;
    public GameObject inputRoot;
    public GameObject inputNameRoot;
    public GameObject plainTextRoot;
    public GameObject upgradeRoot;
    public GameObject partRoot;
    public GameObject currencyRoot;
    public GameObject bundleRoot;
    public GameObject shopRoot;
    public GameObject waitServerRoot;
    public GameObject paintRoot;
    public GameObject timeTrialRoot;
    public GameObject specialRoot;
    public GameObject loginRoot;

    /// <summary>
    /// While true, every Show method and Hide return at once, so whatever popup is on screen stays
    /// exactly as it is.
    /// </summary>
    public static bool ForceKeepOpen = false;

    private ActionHandler actionHandler;
    private Canvas canvas;
    private new Camera camera;
    /// <summary>
    /// Set true by Show and false by Hide, so it tracks whether the popup is currently open.
    /// </summary>
    public bool enabled;

    /// <summary>
    /// Assigned at the end of each Show method, after Show. Popups without a callback parameter
    /// store null, so a callback from an earlier popup cannot fire from their buttons.
    /// </summary>
    private Action<bool> confirmCallback;

    private bool clickToClose = true;

    /// <summary>
    /// Raised by Hide, and only when the player has not been kicked out and bundle loading has
    /// finished.
    /// </summary>
    public static System.Action OnPopupClosed;

    void Awake()
    {
        Instance = this;

        actionHandler = GetComponent<ActionHandler>();
        canvas = GetComponentInChildren<Canvas>();
        camera = GetComponent<Camera>();

        // Keeps the popup alive across scene loads, so Instance stays valid after a scene change.
        DontDestroyOnLoad(this.gameObject);
    }

    private bool CanShow
    {
        get
        {
            return !ForceKeepOpen;
        }
    }

    /// <summary>
    /// Plain yes/cancel question; the callback gets true for YES and false for CANCEL.
    /// </summary>
    public void ConfirmationPopup(string header, string text, Action<bool> callback, bool anim = true)
    {
        if(!CanShow) {
            return;
        }

        DisableContent();
        plainTextRoot.SetActive(true);
        plainMessage.text = text;
        SetOkButton(ScriptLocalization.Get("YES"), false, null);
        SetCancelButton(ScriptLocalization.Get("CANCEL"));
        Show(header, anim);
        confirmCallback = callback;
    }

    public void ShowEmpty()
    {
        if (!CanShow)
        {
            return;
        }

        DisableContent();
        // The header is the literal text advertisement, not a localization key, and no button is
        // activated.
        Show("advertisement");
    }

    public void ShowShopPurchase(int price, string reward, string header, string text, Sprite itemIcon, Sprite currencyIcon, Action<bool> callback)
    {
        if (!CanShow)
        {
            return;
        }

        DisableContent();

        shopRoot.SetActive(true);
        var content = shopRoot.GetComponent<ShopPopupContent>();
        content.SetInfo(text, reward, itemIcon, currencyIcon);
        // The price always appears next to the hard-currency icon, whatever reward is being
        // bought.
        SetOkButton(price.ToString(), true, CurrencyManager.Instance.GetCurrencyIcon(CurrencyManager.CurrencyType.HARD));
        SetCancelButton(ScriptLocalization.Get("CANCEL"));
        Show(header);
        confirmCallback = callback;
    }

    public void ShowInput(string header, string inputText, Action<bool> callback, bool disableCancel = false)
    {
        if (!CanShow)
        {
            return;
        }

        DisableContent();

        inputRoot.SetActive(true);
        var content = inputRoot.GetComponent<InputPopupHelper>();
        content.text.text = inputText;
        // With disableCancel set, OK is the only button shown, so the player has to confirm to
        // leave the input.
        if (!disableCancel)
        {
            SetCancelButton(ScriptLocalization.Get("CANCEL"));
        }
        SetOkButton(ScriptLocalization.Get("OK"), false, null);
        Show(header);
        confirmCallback = callback;
    }

    public void ShowInputName(string header, string inputText, Action<bool> callback, bool disableCancel = false)
    {
        if (!CanShow)
        {
            return;
        }

        DisableContent();
        // Must come after DisableContent, which turns normalBG back on and normalBGForName off.
        normalBG.SetActive(false);
        normalBGForName.SetActive(true);

        inputNameRoot.SetActive(true);
        var content = inputNameRoot.GetComponent<InputPopupHelper>();
        content.text.text = inputText;
        
        if (!disableCancel)
        {
            SetCancelButton(ScriptLocalization.Get("CANCEL"));
        }
        SetOkButton(ScriptLocalization.Get("OK"), false, null);
        Show(header);
        confirmCallback = callback;
    }

    public void ShowLogin(string header, string text, Action<bool> callback)
    {
        if (!CanShow)
        {
            return;
        }

        DisableContent();

        // No Yes or No button is activated here, unlike most other popups.
        loginRoot.SetActive(true);
        var content = loginRoot.GetComponent<LoginPopupHelper>();
        content.text.text = text;
        Show(header);
        confirmCallback = callback;
    }

    public void ShowWaitForServer(string header, string text, Action<bool> callback = null)
    {
        if (!CanShow)
        {
            return;
        }

        DisableContent();

        waitServerRoot.SetActive(true);
        var content = waitServerRoot.GetComponent<WaitForServerPopup>();
        content.text.text = text;
        // Shown without the slide-in animation and with no buttons.
        Show(header, false);
        confirmCallback = callback;
    }

    public void ShowRate(Action<bool> callback = null, bool animate = true)
    {
        if (!CanShow)
        {
            return;
        }

        DisableContent();
        plainTextRoot.SetActive(true);
        plainMessage.text = ScriptLocalization.Get("RATE_CONTENT");
        SetOkButton(ScriptLocalization.Get("RATE"), false, null);
        SetCancelButton(ScriptLocalization.Get("CANCEL"));
        Show(ScriptLocalization.Get("RATE_US"), animate);
        confirmCallback = callback;
    }

     public void showUpdate(Action<bool> callback, bool animate = true)
    {
        if (!CanShow)
        {
            return;
        }

        DisableContent();
        plainTextRoot.SetActive(true);
        plainMessage.text = ScriptLocalization.Get("FORCE_UPDATE_DESC");
        SetOkButton(ScriptLocalization.Get("FORCE_UPDATE_BUTTON"), false, null);
        SetCancelButton(ScriptLocalization.Get("CANCEL_UPDATE_BUTTON"));
        Show(ScriptLocalization.Get("FORCE_UPDATE_TITLE"), animate);
        confirmCallback = callback;
    }

    public void ShowDownLoadBundleSwitchMobileSignals(string header, string text, Action<bool> callback = null){
        if (!CanShow)
        {
            return;
        }

        DisableContent();

        plainTextRoot.SetActive(true);
        plainMessage.text = text;
        // Uses the second cancel button, labelled with the switch text, instead of NoButton, next
        // to a continue OK button.
        SetCancle2Button(ScriptLocalization.Get("RESOURCE_NOWIFI_SWITCH"));
        SetOkButton(ScriptLocalization.Get("RESOURCE_NOWIFI_CONTINUE"), false, null);
        Show(header);
        confirmCallback = callback;
    }

    public void ShowPlainText(string header, string text, Action<bool> callback = null, bool animate = true, bool useOk = true)
    {
        if (!CanShow)
        {
            return;
        }

        DisableContent();
        
        plainTextRoot.SetActive(true);
        plainMessage.text = text;
        // With useOk false no button is activated at all.
        if (useOk)
        {
            SetOkButton(ScriptLocalization.Get("OK"), false, null);
        }
        Show(header, animate);
        confirmCallback = callback;
    }

    public void ShowPaintPurchase(string text, string carName, int skinID, CarSkinDef skin, CurrencyManager.CurrencyType currency, Action<bool> callback)
    {
        if (!CanShow)
        {
            return;
        }

        DisableContent();

        paintRoot.SetActive(true);
        var content = paintRoot.GetComponent<PaintPopupHelper>();
        content.SetInfo(text, skin);
        content.SetCar(carName, skinID);
        // The price comes from the skin definition, and the icon follows the currency the caller
        // passes.
        SetOkButton(skin.price.ToString(), true, CurrencyManager.Instance.GetCurrencyIcon(currency));
        SetCancelButton(ScriptLocalization.Get("CANCEL"));
        Show(ScriptLocalization.Get("CONFIRM_PURCHASE"));
        confirmCallback = callback;
    }

    public void ShowDocoratePurchase(string text, string carName, int skinID, DecorateBase decorateBase, CurrencyManager.CurrencyType currency, Action<bool> callback)
    {
        if (!CanShow)
        {
            return;
        }

        DisableContent();

        paintRoot.SetActive(true);
        var content = paintRoot.GetComponent<PaintPopupHelper>();
        // Unlike ShowPaintPurchase, no car is set on the helper.
        content.SetInfo(text, decorateBase );
        SetOkButton(decorateBase.price.ToString(), true, CurrencyManager.Instance.GetCurrencyIcon(currency));
        SetCancelButton(ScriptLocalization.Get("CANCEL"));
        Show(ScriptLocalization.Get("CONFIRM_PURCHASE"));
        confirmCallback = callback;
    }

    public void ShowNameChange(string oldName, string newName, int price, Action<bool> callback)
    {
        if (!CanShow)
        {
            return;
        }

        DisableContent();

        plainTextRoot.SetActive(true);
        string content = ScriptLocalization.Get("NAME_CHANGE_DESCR");
        string parsedContent = string.Empty;
        // Wraps both names in green rich-text tags before they are inserted into the localized
        // sentence.
        oldName = "<color=#00FF00>" + oldName + "</color>";
        newName = "<color=#00FF00>" + newName + "</color>";
        // Example: the text Change {0} to {1}? with the names Racer and Speedy becomes Change
        // <color=#00FF00>Racer</color> to <color=#00FF00>Speedy</color>?
        try
        {
            parsedContent = string.Format(content, oldName, newName);
        }
        catch
        {
            // When string.Format throws, for example on a stray brace in the translation, the raw
            // text is kept and only the spaced placeholders { 0 } and { 1 } are replaced.
            parsedContent = content;
            parsedContent = parsedContent.Replace("{ 0 }", oldName);
            parsedContent = parsedContent.Replace("{ 1 }", newName);
        }

        plainMessage.text = parsedContent;
        // A price of 50 shows 50 with the hard-currency icon; a price of 0 or below shows the FREE
        // label with no icon.
        if (price > 0)
        {
            SetOkButton(price.ToString(), true, CurrencyManager.Instance.GetCurrencyIcon(CurrencyManager.CurrencyType.HARD));
        }
        else
        {
            SetOkButton(ScriptLocalization.Get("FREE"), false, null);
        }
        SetCancelButton(ScriptLocalization.Get("CANCEL"));
        Show(ScriptLocalization.Get("CONFIRM_NAME_CHANGE"));
        confirmCallback = callback;
    }

    public void ShowPartPurchase(string text, Sprite upgradeSprite, string carName, int skinID, int price, int unlockXP, Action<bool> callback)
    {
        if (!CanShow)
        {
            return;
        }

        DisableContent();

        partRoot.SetActive(true);
        var content = partRoot.GetComponent<UpgradePopupHelper>();
        content.SetInfo(text, upgradeSprite, unlockXP);
        content.SetCar(carName, skinID);
        // Part purchases are priced in hard currency.
        SetOkButton(price.ToString(), true, CurrencyManager.Instance.GetCurrencyIcon(CurrencyManager.CurrencyType.HARD));
        SetCancelButton(ScriptLocalization.Get("CANCEL"));
        Show(ScriptLocalization.Get("CONFIRM_PURCHASE"));
        confirmCallback = callback;
    }

    public void ShowUpgradePurchase(string text, Sprite upgradeSprite, int price, Action<bool> callback)
    {
        if (!CanShow)
        {
            return;
        }

        DisableContent();

        upgradeRoot.SetActive(true);
        var content = upgradeRoot.GetComponent<UpgradePopupHelper>();
        // Upgrades pass 0 as unlock XP and are priced in soft currency.
        content.SetInfo(text, upgradeSprite, 0);
        SetOkButton(price.ToString(), true, CurrencyManager.Instance.GetCurrencyIcon(CurrencyManager.CurrencyType.SOFT));
        SetCancelButton(ScriptLocalization.Get("CANCEL"));
        Show(ScriptLocalization.Get("CONFIRM_PURCHASE"));
        confirmCallback = callback;
        // The tutorial controller is notified only after the popup has been shown.
        MenuTutorialController.Instance.CheckTutorialGarageFinish();
    }

    public void ShowTimeTrial(Highscore score, string playerName, string time, Action<bool> callback = null)
    {
        if (!CanShow)
        {
            return;
        }

        DisableContent();

        timeTrialRoot.SetActive(true);
        var content = timeTrialRoot.GetComponent<TimeTrialPopupHelper>();
        content.SetInfo(score, time);
        SetCancelButton(ScriptLocalization.Get("CANCEL"));
        // The header is the player's name rather than a localization key, and only a cancel button
        // is offered.
        Show(playerName);
        confirmCallback = callback;
    }

    public void ShowCurrency(string text, int amount, CurrencyManager.CurrencyType currencyType)
    {
        if (!CanShow)
        {
            return;
        }

        DisableContent();

        currencyRoot.SetActive(true);
        var content = currencyRoot.GetComponent<CurrencyPopupHelper>();
        content.SetInfo(text, amount.ToString(), currencyType);
        SetOkButton(ScriptLocalization.Get("OK"), false, null);
        Show(ScriptLocalization.Get("PURCHASE_COMPLETED"));
        // Stores null, so the OK button only closes the popup.
        confirmCallback = null;
    }

    public void ShowBundle(string text, int coinAmount, int diamondAmount)
    {
        if (!CanShow)
        {
            return;
        }

        DisableContent();

        bundleRoot.SetActive(true);
        var content = bundleRoot.GetComponent<BundlePopupHelper>();
        content.SetInfo(text, coinAmount.ToString(), diamondAmount.ToString());
        SetOkButton(ScriptLocalization.Get("OK"), false, null);
        Show(ScriptLocalization.Get("PURCHASE_COMPLETED"));
        confirmCallback = null;
    }

    public void ShowSpecial(string text)
    {
        if (!CanShow)
        {
            return;
        }

        // Passing true swaps the normal background for the special one.
        DisableContent(true);

        specialRoot.SetActive(true);
        SetCancelButton(ScriptLocalization.Get("CANCEL"));

        bundleButton.gameObject.SetActive(true);
        // The text argument is used as a localization key for the header.
        Show(ScriptLocalization.Get(text));
        confirmCallback = null;
    }

    /// <summary>
    /// Shared final step of every Show method: it makes the popup visible, sets the header and
    /// positions the stripe, and turns on the input blocker and fade background.
    /// </summary>
    private void Show(string headerText, bool animate = true)
    {
        enabled = true;
        canvas.enabled = true;
        camera.enabled = true;
        popupHeader.text = headerText;
        // Cancels any pending hide slide, whose last step would otherwise deactivate the stripe
        // after it has been shown again.
        actionHandler.ClearActions();
        stripe.SetActive(true);
        // Keeps the stripe's current anchored height and targets x 0.
        Vector3 endPos = new Vector3(0, stripe.GetComponent<RectTransform>().anchoredPosition.y, 0);
        if (animate)
        {
            // Places the stripe at x 1500; after a 0.1 second delay it slides to x 0 over 0.4
            // seconds with sine-out easing.
            stripe.transform.localPosition = new Vector3(1500, stripe.GetComponent<RectTransform>().anchoredPosition.y, 0);
            actionHandler.Delay(0.1f).MoveTo(stripe, endPos, 0.4f, Easing.EasingType.SINE_OUT);
        }
        else
        {
            stripe.transform.localPosition = endPos;
        }
        InputEater.SetActive(true);
        FadeBackground.SetActive(true);
    }

    /// <summary>
    /// Does nothing while ForceKeepOpen is set; otherwise it disables the canvas, camera and input
    /// blocker, then slides the stripe off.
    /// </summary>
    public void Hide()
    {
        if(ForceKeepOpen) {
            return;
        }

        canvas.enabled = false;
        camera.enabled = false;
        InputEater.SetActive(false);
        enabled = false;
        actionHandler.ClearActions();
        // Slides the stripe to x -1500 over 0.4 seconds and then deactivates it in the chained
        // step.
        actionHandler.MoveTo(stripe, new Vector3(-1500, stripe.GetComponent<RectTransform>().anchoredPosition.y, 0), 0.4f, Easing.EasingType.SINE_OUT).Func(gameObject, go => {
            Debug.Log("popup hide action");
            stripe.gameObject.SetActive(false);
        });
        FadeBackground.SetActive(false);

        // The close event is skipped during a kick-out or while bundles are still loading.
        if (SplashMenuController.isKickOut == false && BundleManager.Instance.IsFinished && OnPopupClosed != null)
        {
            OnPopupClosed();
        }
    }

    /// <summary>
    /// Turns off every content root, every button and the name background, and sets the background
    /// mode, so nothing from the previous popup stays visible.
    /// </summary>
    public void DisableContent(bool useSpecialBG = false)
    {
        normalBG.SetActive(!useSpecialBG);
        normalBGForName.SetActive(false);
        specialBG.SetActive(useSpecialBG);

        bundleButton.gameObject.SetActive(false);
        YesButton.gameObject.SetActive(false);
        NoButton.gameObject.SetActive(false);
        NoButton2.gameObject.SetActive(false);
        inputRoot.SetActive(false);
        inputNameRoot.SetActive(false);
        plainTextRoot.SetActive(false);
        upgradeRoot.SetActive(false);
        partRoot.SetActive(false);
        currencyRoot.SetActive(false);
        shopRoot.SetActive(false);
        waitServerRoot.SetActive(false);
        paintRoot.SetActive(false);
        timeTrialRoot.SetActive(false);
        bundleRoot.SetActive(false);
        specialRoot.SetActive(false);
        loginRoot.SetActive(false);
    }

    /// <summary>
    /// The icon is visible only when useIcon is true, and the sprite is replaced only when one is
    /// given; useIcon with a null sprite keeps the previous sprite.
    /// </summary>
    public void SetOkButton(string text, bool useIcon, Sprite iconSprite = null)
    {
        YesButton.gameObject.SetActive(true);
        YesButton.GetComponentInChildren<TextMeshProUGUI>().text = text;
        yesIcon.gameObject.SetActive(useIcon);
        if (iconSprite != null && useIcon)
        {
            yesIcon.sprite = iconSprite;
        }
    }

    public void SetCancelButton(string text)
    {
        NoButton.gameObject.SetActive(true);
        NoButton.GetComponentInChildren<TextMeshProUGUI>().text = text;
    }

     public void SetCancle2Button(string text)
    {
        NoButton2.gameObject.SetActive(true);
        NoButton2.GetComponentInChildren<TextMeshProUGUI>().text = text;
    }

    /// <summary>
    /// Hides first and then calls back, so a popup opened inside the callback is not closed again.
    /// While ForceKeepOpen is set, Hide does nothing but the callback still receives false.
    /// </summary>
    public void OnNoButton()
    {
        Hide();
        if (confirmCallback != null)
        {
            confirmCallback(false);
        }

    }

    public void OnYesButton()
    {
        // Read before Hide, so the callback can read LastInput: the text of the input shown.
        LastInput = inputNameRoot.activeSelf ? inputFieldName.text : inputField.text;
        Hide();
        if (confirmCallback != null)
        {
            confirmCallback(true);
        }
    }

    /// <summary>
    /// Walks the messages array of the latest economy response, records every message not yet seen,
    /// shows one popup for the last new message, saves the prefs and asks the backend to clear its
    /// messages.
    /// </summary>
    public void CheckMessages()
    {
        SimpleJson.JsonArray messages = EconomyHelper.LatestResponse.GetArray("messages");
        string type = string.Empty;
        int amount = 0;
        string source = string.Empty;
        string message = string.Empty;
        CurrencyManager.CurrencyType currencyType = CurrencyManager.CurrencyType.SOFT;

        foreach (JsonObject o in messages)
        {
            string messageId = o.GetString("id", string.Empty);
            string prefsStr = CloudPlayerPrefs.Instance.GetString(string.Concat("message", messageId), string.Empty);
            // An empty stored value means the message id has never been recorded, so the message
            // is treated as new.
            bool isMessageSeen = string.IsNullOrEmpty(prefsStr);
            if (isMessageSeen)
            {
                type = o.GetString("type", string.Empty);
                amount = o.GetInt("amount", 0);
                source = o.GetString("source", string.Empty);
                message = o.GetString("message", string.Empty);
                // Each new message overwrites type, amount, source and message, so only the last
                // new message's values reach the popup below.
                currencyType = CurrencyManager.CurrencyType.SOFT;
                if (type == "diamonds")
                {
                    currencyType = CurrencyManager.CurrencyType.HARD;
                }
                // Stored for each new message, so it is not picked up again on a later call.
                CloudPlayerPrefs.Instance.SetString(string.Concat("message", messageId), "seen");
            }
        }

        // Example: new messages coins 100 and then diamonds 5 give one diamond popup showing 5,
        // and both messages end up marked. With no new message, type stays empty and no popup
        // appears.
        if (!string.IsNullOrEmpty(type))
        {
            if (type == "diamonds")
            {
                string msg = string.Format(ScriptLocalization.Get("RECEIVED_DIAMONDS"), amount.ToString());
                ShowCurrency(msg, amount, currencyType);
            }
            else if (type == "coins")
            {
                string msg = string.Format(ScriptLocalization.Get("RECEIVED_COINS"), amount.ToString());
                ShowCurrency(msg, amount, currencyType);
            }
            else if (type == "bundlepack1")
            {
                // Bundle amounts come from shared cloud prefs, not from the message's amount.
                int coins = CloudPlayerPrefs.SharedInstance.GetInt("" + CloudPrefKey.bundlepack1_coins, 0);
                int diamonds = CloudPlayerPrefs.SharedInstance.GetInt("" + CloudPrefKey.bundlepack1_diamonds, 0);
                // The coin text is formatted with an empty amount, because the bundle helper shows
                // the separate amounts.
                string msg = string.Format(ScriptLocalization.Get("RECEIVED_COINS"), string.Empty);
                ShowBundle(msg, coins, diamonds);
            }
            else if (type == "text")
            {
                ShowPlainText(ScriptLocalization.Get("MESSAGE"), message, null, true, true);
            }
        }
        // Saved even when nothing new was found.
        CloudPlayerPrefs.Instance.Save();

        // The backend clear is requested whether or not any popup was shown; a failure is only
        // logged.
        Backend.Instance.ClearMessages((Backend.JsonResponse resp) => {
            if (resp.success == false) {
                Debug.LogError("Clear messages error");
            }
        });
    }

    /// <summary>
    /// The message is used as a localization key, and the result is shown as plain text under the
    /// localized ERROR header with an OK button.
    /// </summary>
    public void ShowErrorPopup(string message, Action<bool> callback = null)
    {
       if(!CanShow)
       {
             return;
       }

        var header = I2.Loc.ScriptLocalization.Get("ERROR");
        message = I2.Loc.ScriptLocalization.Get(message);
        ShowPlainText(header, message, callback, true, true);
    }
}
