/*
 * Drives the football World Cup offer panel. On enable it looks up the activity, points the in-app
 * item at the activity product, starts a once-a-second countdown and logs an open-page event. The
 * countdown recolors and fills the day, hour, minute and second labels; once time runs out it
 * requests fresh activity data and closes the panel. Every frame, Update shows an original price
 * of twice the store price, keeping the store's currency text on the side where it appears.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using I2.Loc;
using Object = UnityEngine.Object;
using CyvaVik;
using ZalreTra;
using UnityEngine.Purchasing;
public class FootBallWorldCupController : BaseMenuController
{
    public Button closeButton;
    public Button previewButton;
    public Button buyButton;
    public InappItemHelper inappItem;
    public Text discountText;
    public Text originalPriceText;
    public Text daysText;
    public Text hoursText;
    public Text minutesText;
    public Text secondsText;
    public Color normalColor;
    public Color limitColor;

    /// <summary>
    /// Set in OnEnable; the timer, buy, preview and log calls all read it, and the timer starts
    /// only when it is non-null.
    /// </summary>
    private FootBallWorldCupActivity _footBallWorldCupActivity;

    /// <summary>
    /// Listeners added here are removed in OnDestroy, so the two lists must change together.
    /// </summary>
    private void Awake()
    {
        closeButton.onClick.AddListener(OnClose);
        previewButton.onClick.AddListener(OnPreview);
        buyButton.onClick.AddListener(OnBuy);
    }

    private void OnDestroy()
    {
        closeButton.onClick.RemoveListener(OnClose);
        previewButton.onClick.RemoveListener(OnPreview);
        buyButton.onClick.RemoveListener(OnBuy);
    }

    private void OnEnable()
    {
        _footBallWorldCupActivity = SingletonMono<ActivityManager>.Instance.GetActivityInfoByType<FootBallWorldCupActivity>(ActivityType.FootBallWorldCup);
        // When no World Cup activity is found, OnEnable returns before the product id, countdown
        // and open-page log are set up.
        if (null == _footBallWorldCupActivity)
        {
            return;
        }
        inappItem.itemId = ActivityUtils.Key_ProductId_FootBall_AE86;
        // Called once right away so the labels are filled before the first repeat one second
        // later.
        OnTimerSecond();
        // The method is invoked by name, so renaming OnTimerSecond stops the countdown without an
        // error; OnDisable cancels the same name.
        InvokeRepeating("OnTimerSecond", 1f, 1f);
        // The localized text holds a literal backslash-n sequence that is turned into a real line
        // break.
        discountText.text = ScriptLocalization.Get("EVENT_AE86_MOREVALUE").Replace("\\n", "\n");

        Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.FootBallWorldCup, InfocActivity.GetPageActionInfocDatas(_footBallWorldCupActivity.id, InfocActivityPageAction.OpenPage));
    }

    private void OnDisable()
    {
        CancelInvoke("OnTimerSecond");
    }

    private void OnTimerSecond()
    {
        var timeSpan = _footBallWorldCupActivity.GetTimeSpan();
        //剩余天数小于3天时使用警示颜色
        if (timeSpan.Days < 3)
        {
            daysText.color = limitColor;
            hoursText.color = limitColor;
            minutesText.color = limitColor;
            secondsText.color = limitColor;
        }
        else
        {
            daysText.color = normalColor;
            hoursText.color = normalColor;
            minutesText.color = normalColor;
            secondsText.color = normalColor;
        }
        // A negative span means the end time has passed; Days is then zero or negative, so the
        // warning color above is applied too.
        if (timeSpan.Ticks < 0)
        {
            //情况1——活动时间结束
            SingletonMono<ActivityManager>.Instance.OnSendActivityDatasRequest(_footBallWorldCupActivity.id);
            SubMenuStateController.Instance.CloseSubMenu(SubMenuState.FOOTBALL_WORLDCUP);
        }
        else
        {
            // The plural key is used only above one day, so 0 and 1 both use COUNTDOWN_DAY; hours,
            // minutes and seconds are zero-padded, e.g. 5 becomes 05.
            daysText.text = string.Format(ScriptLocalization.Get(timeSpan.Days > 1 ? "COUNTDOWN_DAYS" : "COUNTDOWN_DAY"), timeSpan.Days);
            hoursText.text = string.Format("{0:00}", timeSpan.Hours);
            minutesText.text = string.Format("{0:00}", timeSpan.Minutes);
            secondsText.text = string.Format("{0:00}", timeSpan.Seconds);
        }
    }

    public override void Update()
    {
        base.Update();
        // The original-price label is rebuilt every frame from the store product; with no product
        // it shows a dash.
        var product = InappHelper.Instance.GetProduct(ActivityUtils.Key_ProductId_FootBall_AE86);
        string originalPrice = "-";
        if (null != product)
        {
            // The original price is twice the store price, e.g. 4.99 gives 9.98.
            float priceNum = float.Parse(product.metadata.localizedPrice.ToString()) * 2;
            List<char> removeChars = new List<char>();
            // A price string that starts with a digit has its currency text as a suffix:
            // non-digits are gathered from the end up to the last digit, then reversed, e.g. "4,99
            // €" yields " €".
            if (char.IsNumber(product.metadata.localizedPriceString, 0))
            {
                for (int i = product.metadata.localizedPriceString.Length - 1; i >= 0; i--)
                {
                    if (char.IsNumber(product.metadata.localizedPriceString, i) == false)
                    {
                        removeChars.Add(product.metadata.localizedPriceString[i]);
                    }
                    else
                    {
                        break;
                    }
                }
                removeChars.Reverse();
                originalPrice = string.Format("{0}{1}", string.Format("{0:N}", priceNum), new string(removeChars.ToArray()));
            }
            else
            {
                // Otherwise the currency text is a prefix gathered from the start up to the first
                // digit, e.g. "$4.99" yields "$".
                for (int i = 0; i < product.metadata.localizedPriceString.Length; i++)
                {
                    if (char.IsNumber(product.metadata.localizedPriceString, i) == false)
                    {
                        removeChars.Add(product.metadata.localizedPriceString[i]);
                    }
                    else
                    {
                        break;
                    }
                }
                originalPrice = string.Format("{0}{1}", new string(removeChars.ToArray()), string.Format("{0:N}", priceNum));
            }

        }
        originalPriceText.text = originalPrice;
    }

    private void OnClose()
    {
        SubMenuStateController.Instance.CloseSubMenu(SubMenuState.FOOTBALL_WORLDCUP);
    }

    private void OnPreview()
    {
        Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.FootBallWorldCup, InfocActivity.GetPageActionInfocDatas(_footBallWorldCupActivity.id, InfocActivityPageAction.PreviewOk));
        SubMenuStateController.Instance.CloseSubMenu(SubMenuState.FOOTBALL_WORLDCUP);
        CarManager.Instance.SetPreviousCar(ActivityUtils.FootBallWorldCup_CarName);
        MenuStateController.Instance.OpenMenu(MenuState.GARAGE);
    }

    private void OnBuy()
    {
        // Only a set inappItem logs BuyReady and starts the purchase; its itemId was set in
        // OnEnable.
        if (null != inappItem)
        {
            Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.FootBallWorldCup, InfocActivity.GetPageActionInfocDatas(_footBallWorldCupActivity.id, InfocActivityPageAction.BuyReady));
            inappItem.TryPurchase();
        }
    }

  
}
