/*
 * Runs the garage paint screen for the selected car: one button per skin, split into common and
 * rare sections. The preview skin is passed to the car selector, and the action area changes with
 * the skin's ownership and sale category. Owned skins are equipped directly, and locked ones open
 * a purchase popup priced in coins, or diamonds for rare skins. Locked IAP skins show the pay
 * view, which leads to the pay activity, and locked football skins show their own view; a reward
 * from the cached pay activity equips the previewed skin. Tutorial hints for the skin flow are
 * shown and hidden from cloud pref keys at several points.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using I2.Loc;

public class CarPaintController : BaseMenuController {

    public GameObject PaintItemPrefab;

    /// <summary>
    /// COMMON and FREE skins go under commonRoot; every other category goes under rareRoot.
    /// </summary>
    public Transform commonRoot;
    public Transform rareRoot;

    public Text carName;
    public Text skinName;

    private CarInfo car;

    private List<SkinItemController> skinButtons = new List<SkinItemController>();

    public CarSelectorSwap carSelector;
    public SelectionButton selectionButton;
    public GameObject viewPay;
    public Button viewPayButton;
    /// <summary>
    /// Shown instead of the selection button while a locked FOOTBALL skin is previewed.
    /// </summary>
    public GameObject viewFootBall;

    private SkinItemController preview;


    /// <summary>
    /// Cached on enable and null when the player level is below the activity's open level. It gates
    /// the pay view click, the show and click records, and reward handling.
    /// </summary>
    private PayActivity _payActivityInfo;

    public GameObject tutorialObjItem;
    public GameObject tutorialObj;

    /// <summary>
    /// Raised with the skin's uniqueID and price after a successful backend purchase and after a
    /// pay activity reward.
    /// </summary>
    public static Action<string, int> OnSkinPurchased;

    private static int nIdx = 0;
    private static int tIdx = 1;

    private void Awake()
    {
        // Skipped when no viewPayButton is assigned.
        if (null != viewPayButton)
            viewPayButton.onClick.AddListener(OnSelectViewButton);
    }

    private void OnEnable()
    {
        // A set chest flag makes the car selector refresh its skin first; the flag is cleared so
        // this happens once.
        if (ChestOpenController.chestPurkka)
        {
            ChestOpenController.chestPurkka = false;
            carSelector.UpdateSkin();
        }

        // Both tutorial hints start hidden; UpdateButtons and OnSelectButton may show tutorialObj
        // again.
        if (tutorialObjItem != null)
        {
            tutorialObjItem.SetActive(false);
            tutorialObj.SetActive(false);
        }

        car = CarManager.Instance.GetSelectedCar();
        carName.text = ScriptLocalization.Get(car.carDisplayName);
        skinName.text = car.GetSelectedSkin().friendlyName;

        // Buttons are built before the pay activity is fetched. The first UpdateButtons therefore
        // still sees whatever activity was cached on the previous enable, or none.
        SetSkinButtons();

        _payActivityInfo = SingletonMono<ActivityManager>.Instance.GetActivityInfoByType<PayActivity>(ActivityType.Pay);
		if(_payActivityInfo != null && EconomyHelper.Level < _payActivityInfo.conditions.openLevel){
			_payActivityInfo = null;
		}
        
        // Removed again in OnDisable.
        ActivityManager.OnReward += OnRewardCallBack;
        MenuTutorialController.Instance.CheckTutorialGarageSkinTalk();
    }

    public override void Update()
    {
        base.Update();
    }

    public void OnDisable()
    {
        CloudPlayerPrefs.Instance.Save();
        ActivityManager.OnReward -= OnRewardCallBack;
    }

    public void SetSkinButtons()
    {
        Clear();

        // The loop index is passed to InitSkin as the button's id and compared with
        // GetSelectedSkinIndex, so ids are positions in car.Skins.
        for (int u = 0; u < car.Skins.Count; u++)
        {
            GameObject skinButtonObj = Instantiate(PaintItemPrefab);
            SkinItemController skinButton = skinButtonObj.GetComponent<SkinItemController>();
            CarSkinDef skin = car.Skins[u];
            // Gives each skin definition a back reference to this car.
            skin.car = this.car;
            if (skin.category == GameDefine.SaleCategory.COMMON || skin.category == GameDefine.SaleCategory.FREE)
            {
                skinButton.transform.SetParent(commonRoot, false);
            }
            else
            {
                skinButton.transform.SetParent(rareRoot, false);
            }
            skinButtonObj.gameObject.SetActive(true);
            // Unlike decorations, paint buttons use the skin's own patternColor.
            skinButton.InitSkin(skin.friendlyName, skin.price, u, skin.baseColor, skin.patternSprite, skin.patternColor);
            skinButton.GetComponentInChildren<ButtonHelper>().UpdateColors();
            skinButton.OnSelectCallBack = OnSkinButton;
            skinButtons.Add(skinButton);
            if (u == car.GetSelectedSkinIndex())
            {
                preview = skinButton;
            }
        }

        // Falls back to the first button when no preview is set, so the car needs at least one
        // skin for this index to exist.
        if (preview == null)
        {
            preview = skinButtons[0];
        }

        UpdateButtons();
    }

    /// <summary>
    /// Previews without equipping: updates the label and hands the skin to the car selector.
    /// </summary>
    public void SetCarPaint(int skinID)
    {
        skinName.text = car.GetSkin(skinID).friendlyName;
        carSelector.UpdateSkin(car.GetSkin(skinID));
    }

    public void SelectCarSkin(int skinID)
    {
        car.SetSkin(skinID);
        UpdateButtons();
    }

    /// <summary>
    /// Redraws each button's state, then picks the action area for the preview skin by ownership
    /// and category, and may show the purchase tutorial hint.
    /// </summary>
    private void UpdateButtons()
    {
        for (int u = 0; u < skinButtons.Count; u++)
        {
            // Lock state comes from CarManager by the skin's uniqueID, not by the button index.
            bool isLocked = !CarManager.Instance.IsSkinUnlocked(car, car.GetSkin(skinButtons[u].skinID).uniqueID);
            bool isSelected = car.GetSelectedSkinIndex() == skinButtons[u].skinID;
            bool isPreview = preview == skinButtons[u];

            skinButtons[u].UpdateSkin(isLocked, isSelected, isPreview);
        }

        CarSkinDef skin = car.GetSkin(preview.skinID);
        // A null skin for the preview leaves the action area and the tutorial untouched.
        if (null != skin)
        {
            bool isUnlocked = CarManager.Instance.IsSkinUnlocked(car, skin.uniqueID);
            // Owned skins always get the selection button, whatever their category.
            if (isUnlocked)
            {
                selectionButton.gameObject.SetActive(true);
                viewPay.SetActive(false);
                viewFootBall.SetActive(false);
                
                bool isSelected = car.GetSelectedSkinIndex() == preview.skinID;
                // RARE skins are the ones OnSelectButton charges in HARD currency.
                bool isRare = skin.category == GameDefine.SaleCategory.RARE;
                
                selectionButton.Set(isUnlocked, isSelected, isRare, preview.price);
            }
            else if (skin.category == GameDefine.SaleCategory.IAP)
            {
                selectionButton.gameObject.SetActive(false);
                viewPay.SetActive(true);
                viewFootBall.SetActive(false);
                if (this._payActivityInfo != null)
                {
                    InfocManager.Instance.InfocUpLoad(InfocType.PayActivity, InfocActivity.GetEntranceInfocDatas(_payActivityInfo.id, InfocPayActivity.Entrance_GarageView, InfocActivity.EntranceAction_Show));
                }
            }
            else if (skin.category == GameDefine.SaleCategory.FOOTBALL)
            {
                selectionButton.gameObject.SetActive(false);
                viewPay.SetActive(false);
                viewFootBall.SetActive(true);
            }
            else
            {
                selectionButton.gameObject.SetActive(true);
                viewPay.SetActive(false);
                viewFootBall.SetActive(false);
                
                bool isSelected = car.GetSelectedSkinIndex() == preview.skinID;
                bool isRare = skin.category == GameDefine.SaleCategory.RARE;
                
                selectionButton.Set(isUnlocked, isSelected, isRare, preview.price);
            }

            if (!MenuTutorialController.Instance.SkipTutorial)
            {
                if (tutorialObj != null)
                {
                    // Shows the hint only when the pre-skin step is 1 and both the item and button
                    // steps are still 0, and only on a locked preview. Setting the item step to 1
                    // keeps it from showing again.
                    if (CloudPlayerPrefs.Instance.GetInt(MenuTutorialController.Instance.TutorialKeyCarSkinBefore) == 1 && CloudPlayerPrefs.Instance.GetInt(MenuTutorialController.Instance.TutorialKeyGarageSkinItem) == 0 && CloudPlayerPrefs.Instance.GetInt(MenuTutorialController.Instance.TutorialKeyGarageSkinButton) == 0)
                    {
                        if (!isUnlocked)
                        {
                            tutorialObjItem.SetActive(false);
                            tutorialObj.gameObject.SetActive(true);
                            CloudPlayerPrefs.Instance.SetInt(MenuTutorialController.Instance.TutorialKeyGarageSkinItem, 1);
                        }
                    }
                }
            }

            
        }

    }

    /// <summary>
    /// Tapping an item previews it: the states are redrawn, then the car preview is repainted.
    /// </summary>
    public void OnSkinButton(SkinItemController skinItem)
    {
        preview = skinItem;
        UpdateButtons();
        SetCarPaint(preview.skinID);
    }

    /// <summary>
    /// Acts on the preview. It equips an owned skin; otherwise it opens a purchase popup priced in
    /// coins, or diamonds for RARE skins, and handles the confirm, shortfall and cancel paths.
    /// </summary>
    public void OnSelectButton()
    {
        bool isLocked = !CarManager.Instance.IsSkinUnlocked(car, car.GetSkin(preview.skinID).uniqueID);

        if (isLocked)
        {
            CurrencyManager.CurrencyType currency = CurrencyManager.CurrencyType.SOFT;
            // For example, a RARE skin is charged HARD and a COMMON one SOFT.
            if (car.GetSkin(preview.skinID).category == GameDefine.SaleCategory.RARE)
            {
                currency = CurrencyManager.CurrencyType.HARD;
            }
            // The callback reads preview when it runs, not when the popup opened.
            PopupController.Instance.ShowPaintPurchase(preview.paintName, car.prefabName, preview.skinID, car.GetSkin(preview.skinID),
                currency, (bool ok) =>
                {
                    if (ok)
                    {
                        if (CurrencyManager.Instance.CanPurchase(currency, preview.price))
                        {
                            // Buys by car prefab name and skin uniqueID. Success raises
                            // OnSkinPurchased, equips the skin and uploads an economy record with
                            // the currency value and skin index each raised by one.
                            EconomyHelper.Skin(car.prefabName, car.GetSkin(preview.skinID).uniqueID, (Backend.JsonResponse result) =>
                            {
                                if (result.success)
                                {
                                    SoundManager.Instance.PlaySound("PAINT");
                                    if (OnSkinPurchased!=null)
                                    {
                                        OnSkinPurchased(car.GetSkin(preview.skinID).uniqueID, preview.price);
                                    }
                                    Debug.Log("purchased succesfully");
                                    SelectCarSkin(preview.skinID);
                                    UpdateButtons();
                                    InfocManager.Instance.InfocUpLoad(InfocType.Economy, InfocEconomy.GetEconomyInfocDatas((int)currency + 1, preview.price,car.prefabName, preview.skinID + 1, string.Empty, 103));
                                }
                                else
                                {
                                    PopupController.Instance.ShowPlainText(ScriptLocalization.Get("ERROR"),
                                        ScriptLocalization.Get("ERROR_GENERIC"), null);
                                    Debug.LogError(result.json.ToString());
                                }
                                return;
                            });
                            // Runs right after the request is sent, without waiting for its
                            // result: marks the button step done and shows the back-to-garage hint
                            // while the back step is still 0.
                            CloudPlayerPrefs.Instance.SetInt(MenuTutorialController.Instance.TutorialKeyGarageSkinButton, 1);
                            if (!MenuTutorialController.Instance.SkipTutorial)
                            {
                                if (MenuTutorialController.Instance.clickBackGarage != null)
                                {
                                    if (CloudPlayerPrefs.Instance.GetInt(MenuTutorialController.Instance.TutorialKeyGarageSkinButton) == 1 && CloudPlayerPrefs.Instance.GetInt(MenuTutorialController.Instance.TutorialKeyGarageSkinButtonBack) == 0)
                                    {
                                        MenuTutorialController.Instance.clickBackGarage.SetActive(true);
                                    }
                                }
                            }
                        }
                        else if (currency == CurrencyManager.CurrencyType.SOFT)
                        {
                            if (MyAdManager.Instance.CanShowOffer("bundlepack1"))
                            {
                                MyAdManager.Instance.ShowOffer(OfferConditionKind.OUT_OF_COINS.ToString());
                            }
                            else
                            {
                                PopupController.Instance.ConfirmationPopup(ScriptLocalization.Get("OUT_OF_COINS"), ScriptLocalization.Get("GO_SHOP_COINS"), (bool shopOk) =>
                                {
                                    if (shopOk)
                                    {
                                        Debug.Log("can open coins now");
                                        ShopTabController.openState = ShopState.COINS;
                                        MenuStateController.Instance.OpenMenu(MenuState.SHOP);
                                    }
                                }, true);
                            }
                            
                        }
                        else if (currency == CurrencyManager.CurrencyType.HARD)
                        {
                            if (MyAdManager.Instance.CanShowOffer("bundlepack1"))
                            {
                                MyAdManager.Instance.ShowOffer(OfferConditionKind.OUT_OF_DIAMONDS.ToString());
                            }
                            else
                            {
                                PopupController.Instance.ConfirmationPopup(ScriptLocalization.Get("OUT_OF_DIAMONDS"), ScriptLocalization.Get("GO_SHOP_DIAMONDS"), (bool shopOk) =>
                                {
                                    if (shopOk)
                                    {
                                        Debug.Log("can open diamonds now");
                                        ShopTabController.openState = ShopState.DIAMONDS;
                                        MenuStateController.Instance.OpenMenu(MenuState.SHOP);
                                    }
                                }, true);
                            }
                        }
                    }
                    else
                    {
                        // Declining the purchase shows tutorialObj.
                        tutorialObj.gameObject.SetActive(true);
                    }
                    return;
                });
        }
        else
        {
            SelectCarSkin(preview.skinID);
        }
        // Runs after ShowPaintPurchase returns, or after an owned skin is equipped. It hides the
        // hint while the item step is done and the button step is not.
        if (!MenuTutorialController.Instance.SkipTutorial && tutorialObj != null)
        {
            if (CloudPlayerPrefs.Instance.GetInt(MenuTutorialController.Instance.TutorialKeyGarageSkinItem) == 1 && CloudPlayerPrefs.Instance.GetInt(MenuTutorialController.Instance.TutorialKeyGarageSkinButton) == 0)
            {
                tutorialObj.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Opens the pay activity sub menu and records the click only when an activity is cached;
    /// otherwise the pay view button does nothing.
    /// </summary>
    private void OnSelectViewButton()
    {
        if (_payActivityInfo != null)
        {
            SubMenuStateController.Instance.OpenSubMenu(SubMenuState.PAY_ACTIVITY);

            InfocManager.Instance.InfocUpLoad(InfocType.PayActivity, InfocActivity.GetEntranceInfocDatas(_payActivityInfo.id, InfocPayActivity.Entrance_GarageView, InfocActivity.EntranceAction_Click));
        }
    }
    
    /// <summary>
    /// Ignores rewards from other activities. For the cached one, it treats the preview as bought:
    /// raises OnSkinPurchased, equips the skin and redraws.
    /// </summary>
    private void OnRewardCallBack(int activityId)
    {
        if (this._payActivityInfo == null || this._payActivityInfo.id != activityId) { return; }

        SoundManager.Instance.PlaySound("PAINT");
        Debug.LogFormat("yellow", "OnPayActivity reward success and refresh skin id = {0}", preview.skinID);
        if (OnSkinPurchased!=null)
        {
            OnSkinPurchased(car.GetSkin(preview.skinID).uniqueID, preview.price);
        }
        SelectCarSkin(preview.skinID);
        UpdateButtons();
    }
    /// <summary>
    /// Gathers the children of both sections before destroying them, then empties skinButtons;
    /// preview is not reset.
    /// </summary>
    private void Clear()
    {
        var children = new List<GameObject>();

        foreach (Transform child in commonRoot)
            children.Add(child.gameObject);

        foreach (Transform child in rareRoot)
            children.Add(child.gameObject);

        foreach (GameObject child in children)
            Destroy(child);

        skinButtons.Clear();
    }
}
