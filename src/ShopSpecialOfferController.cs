/*
 * Displays the current special-offer activity: title, reward amounts, discount, a countdown, a buy
 * button for an in-app product, and an alternating chest or car-part preview. OnEnable reads the
 * activity from ActivityManager and fills the UI. It then starts two repeating calls, a one-second
 * countdown and a 0.8-second preview toggle, which OnDisable cancels. Each frame, Update rotates a
 * display object and rebuilds the pre-discount price text from the store product. A purchased
 * offer disables buying, and it either plays the reward animation before showing the purchased
 * mask or shows the mask at once.
 */
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ShopSpecialOfferController : MonoBehaviour
{
    public UnityEngine.UI.Text titleText;
    public UnityEngine.UI.Image timeImage;
    public UnityEngine.UI.Text timeText;
    public InappItemHelper inappItem;
    public Text originalPriceText;
    public Text discountText;
    public Button buyButton;
    public Button tipsButton;
    public GameObject tips;
    public Text tipsText;

    public Text freeText;
    public GameObject reward1;
    public Text rewardText1;
    public Text rewardValue1;
    public GameObject reward2;
    public Text rewardText2;
    public Text rewardValue2;
    public Text rewardText3;
    public CarPreviewController carPreviewController;
    public GameObject carPart;
    public Image carPartImage;
    public GameObject chest;

    public GameObject maskObj;
    public Text maskText;
    public bool rotate = true;
    public GameObject rotateObject;
    private SpecialOfferActivity _specialOfferActivity;
    private PartsPoolInfo _specialOfferPartsPoolInfo;

    private bool _showChestInfo = false;
    private bool _showFinishedText = false;

    // Use this for initialization
    private void Awake()
    {
        // These listeners are added here and removed in OnDestroy, so each is registered once for
        // the object's lifetime.
        buyButton.onClick.AddListener(OnBuy);
        tipsButton.onClick.AddListener(OnTips);
    }

    private void OnEnable()
    {
        _specialOfferActivity = SingletonMono<ActivityManager>.Instance.GetActivityInfoByType<SpecialOfferActivity>(ActivityType.SpecialOffer);
        // Without an activity or its info, nothing is filled in and no timers start; Update
        // returns early in the same case.
        if (_specialOfferActivity == null || _specialOfferActivity.SpecialOfferInfo == null)
        {
            return;
        }

        if (_specialOfferActivity.IsMissSpecialOffer)
        {
            titleText.text = string.Format(ScriptLocalization.Get("SPECIAL_OFFER_MISS_REWARDS"), ScriptLocalization.Get(_specialOfferActivity.SpecialOfferInfo.arenaName));
        }
        else
        {
            titleText.text = string.Format(ScriptLocalization.Get("SPECIAL_OFFER_REWARDS"), ScriptLocalization.Get(_specialOfferActivity.SpecialOfferInfo.arenaName));
        }

        inappItem.itemId = _specialOfferActivity.SpecialOfferInfo.productId;
        tipsText.text = ScriptLocalization.Get("MYSTERY_PARTS");
        tips.gameObject.SetActive(false);
        freeText.text = ScriptLocalization.Get("GIFT");
        // The bargain value is followed by the literal "00%" in the text, so a bargain of 3
        // displays as "300%".
        discountText.text = string.Format(ScriptLocalization.Get("PURCHASE_BONUS_LEAGUE"), string.Format("{0}00%", _specialOfferActivity.SpecialOfferInfo.bargain));
        rewardText1.text = ScriptLocalization.Get("COIN_IAP2");
        rewardValue1.text = _specialOfferActivity.SpecialOfferInfo.itemValue1.ToString();
        rewardText2.text = ScriptLocalization.Get("DIAMOND_IAP2");
        rewardValue2.text = _specialOfferActivity.SpecialOfferInfo.itemValue2.ToString();
        rewardText3.text = ScriptLocalization.Get("MYSTERY_BOX");
        // itemValue3 is used as a chest id. The parts pool loads only if that chest exists;
        // otherwise OnShowChestInfo always shows the chest.
        ChestInfo chestInfo = LocalDataManager.Instance.GetChestInfoById(_specialOfferActivity.SpecialOfferInfo.itemValue3);
        if (chestInfo != null)
        {
            _specialOfferPartsPoolInfo = LocalDataManager.Instance.GetPartsPoolInfoById(chestInfo.asPartsPoolId);
        }
        maskText.text = ScriptLocalization.Get("PACK_PURCHASED");
        if (_specialOfferActivity.SpecialOfferStatus == SpecialOfferStatus.Purchased)
        {
            timeImage.gameObject.SetActive(false);
            timeText.gameObject.SetActive(false);
            buyButton.enabled = false;
            // RewardAnimation is cleared by PlayAward, so the animation plays on only one enable
            // after purchase.
            if (_specialOfferActivity.RewardAnimation)
            {
                StartCoroutine(PlayAward());
            }
            else
            {
                maskObj.SetActive(true);
            }
        }
        else
        {
            timeImage.gameObject.SetActive(true);
            timeText.gameObject.SetActive(true);
            maskObj.SetActive(false);
            buyButton.enabled = true;
        }
        chest.gameObject.SetActive(true);
        carPreviewController.gameObject.SetActive(false);
        carPart.gameObject.SetActive(false);
        // The first tick runs right away so the countdown text is not stale for the first second.
        OnTimerSecond();
        InvokeRepeating("OnTimerSecond", 1.0f, 1.0f);
        InvokeRepeating("OnShowChestInfo", 0.8f, 0.8f);
        Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.SpecialOffer, _specialOfferActivity.SpecialOfferInfo.id);
    }

    private void OnDisable()
    {
        CancelInvoke("OnTimerSecond");
        CancelInvoke("OnShowChestInfo");
    }

    private void OnDestroy()
    {
        buyButton.onClick.RemoveListener(OnBuy);
        tipsButton.onClick.RemoveListener(OnTips);
    }

    /// <summary>
    /// Flies gold from the first reward icon and diamonds from the second, waits one second, clears
    /// the animation flag, and then shows the purchased mask.
    /// </summary>
    IEnumerator PlayAward()
    {
        MenuStateController.Instance.PlayRewardAni(reward1.transform.position, ItemType.Gold);
        MenuStateController.Instance.PlayRewardAni(reward2.transform.position, ItemType.Diamond);
        yield return new WaitForSeconds(1);
        _specialOfferActivity.RewardAnimation = false;
        maskObj.SetActive(true);
    }

    private void OnTimerSecond()
    {
        TimeSpan time = _specialOfferActivity.GetTimeSpan();
        // A negative span means the offer has expired, so the player is sent back to the main
        // menu.
        if (time.Ticks >= 0)
        {
            timeText.text = ScriptLocalization.Get("SPECIAL_OFFER_TIMES") + ":" + string.Format(ScriptLocalization.Get("TIME"), time.Hours, time.Minutes, time.Seconds);
        }
        else
        {
            MenuStateController.Instance.OpenMenu(MenuState.MAINMENU);
        }
    }

    /// <summary>
    /// Alternates on each call. When the flag is set and a pool exists, it shows a random part on
    /// its car preview; otherwise it shows the chest. The flag persists across enables.
    /// </summary>
    private void OnShowChestInfo()
    {
        if (_showChestInfo && _specialOfferPartsPoolInfo != null)
        {
            chest.gameObject.SetActive(false);
            carPreviewController.gameObject.SetActive(true);
            carPart.gameObject.SetActive(true);
            PartsInfo _randomPartsInfo = _specialOfferPartsPoolInfo.GetPartsInfoByRandom();
            carPreviewController.InstantiateCar(_randomPartsInfo.carName, _randomPartsInfo.carPartIndex, false);
            carPartImage.overrideSprite = CarManager.Instance.GetPartSprite((CarManager.CarPart)_randomPartsInfo.carPartIndex);
        }
        else
        {
            chest.gameObject.SetActive(true);
            carPreviewController.gameObject.SetActive(false);
            carPart.gameObject.SetActive(false);
        }
        _showChestInfo = !_showChestInfo;
    }

    // Update is called once per frame
    void Update()
    {   
        if (_specialOfferActivity == null || _specialOfferActivity.SpecialOfferInfo == null)
        {
            return;
        }
        if (rotate)
        {
            // The object spins around Y at 20 degrees per second, independent of frame rate.
            rotateObject.transform.Rotate(new Vector3(0, (20 * Time.deltaTime), 0));
        }
        else
        {
            rotateObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
        Product product = InappHelper.Instance.GetProduct(_specialOfferActivity.SpecialOfferInfo.productId);
        if (product != null)
        {
            // The shown "original" price is the store price times the bargain factor; for example,
            // 4.99 × 3 gives 14.97. {0:N} formats it with the current culture.
            float price = float.Parse(product.metadata.localizedPrice.ToString()) * _specialOfferActivity.SpecialOfferInfo.bargain;
            List<char> currency = new List<char>();
            // If the price string starts with a digit, the currency symbol trails. The non-digit
            // characters are collected from the end backwards up to the last digit, then reversed;
            // "4,99 €" yields the suffix " €".
            if (Char.IsNumber(product.metadata.localizedPriceString, 0))
            {
                for (int i = product.metadata.localizedPriceString.Length - 1; i >= 0; i--)
                {
                    if (!Char.IsNumber(product.metadata.localizedPriceString, i))
                    {
                        currency.Add(product.metadata.localizedPriceString[i]);
                    }
                    else
                    {
                        break;
                    }
                }
                currency.Reverse();
                originalPriceText.text = string.Format("{0}{1}", string.Format("{0:N}", price), new string(currency.ToArray()));
            }
            else
            {
                // Otherwise the symbol leads, and the non-digit characters are collected from the
                // start up to the first digit; "$4.99" yields "$".
                for (int i = 0; i < product.metadata.localizedPriceString.Length; i++)
                {
                    if (!Char.IsNumber(product.metadata.localizedPriceString, i))
                    {
                        currency.Add(product.metadata.localizedPriceString[i]);
                    }
                    else
                    {
                        break;
                    }
                }
                originalPriceText.text = string.Format("{0}{1}", new string(currency.ToArray()), string.Format("{0:N}", price));
            }
        }
        else
        {
            // A dash is shown while the store has no product for the id.
            originalPriceText.text = "-";
        }
    }

    private void OnBuy()
    {
        if (null != inappItem)
        {
            inappItem.TryPurchase();
        }
    }

    private void OnTips()
    {
        // This flips the tips panel based on whether it is currently active in the hierarchy.
        tips.gameObject.SetActive(!tips.activeInHierarchy);
    }
}
