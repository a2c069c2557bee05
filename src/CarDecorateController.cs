/*
 * Runs the garage screen for buying and equipping two kinds of car decoration, tail sprays (Nitros
 * entries) and drift marks (TireMark entries), switched by tabs. Enabling the screen resolves the
 * selected car, caches the pay activity and opens the tail spray tab. Each tab switch destroys and
 * rebuilds the item buttons under itemRoot from the matching manager list, then redraws their
 * state. A tapped button becomes the preview, which drives the name label, the
 * OnSelectTire/OnSelectNitro events and the selection button. The select action equips an owned
 * entry on the car, or runs a diamond purchase and equips the entry on success; disabling saves
 * cloud prefs, unsubscribes and turns the nitro and tire mark effects off.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using I2.Loc;

/// <summary>
/// OnClickTabButton casts a tab index straight to this enum, so index 0 opens tail spray and 1
/// opens drift mark; None (-1) means no tab is open.
/// </summary>
public enum EnumDecorateUIType
{
    None = -1,
    TailSpray = 0,
    DriftMark = 1,
}
public class CarDecorateController : BaseMenuController {
    
    public GameObject[] tabButtonLight;

    public GameObject NitroItemPrefab;
    public GameObject TireItemPrefab;
    public Transform commonRoot;
    public Transform rareRoot;

    public Transform itemRoot;

    public VerticalLayoutGroup contentParent;

    /// <summary>
    /// Starts as None and is reset to None in OnDisable, so the OnClickTabButton(0) call in
    /// OnEnable is not cut short by its same-tab check on a later visit.
    /// </summary>
    private EnumDecorateUIType _selectUIType = EnumDecorateUIType.None;
    public EnumDecorateUIType selectUIType { get { return _selectUIType; } }

    public Text carName;
    public Text itemName;

    private CarInfo car;

    private List<SkinItemController> skinButtons = new List<SkinItemController>();

    public CarSelectorSwap carSelector;
    public SelectionButton selectionButton;
    public GameObject viewPay;

    /// <summary>
    /// Button whose entry feeds the name label and the selection button. Neither Clear nor a tab
    /// switch resets it; the Instantiate helpers move it onto the button matching the car's stored
    /// choice.
    /// </summary>
    private SkinItemController preview;


    /// <summary>
    /// Cached on enable and left null when the player level is below the activity's open level,
    /// which makes OnRewardCallBack ignore every reward.
    /// </summary>
    private PayActivity _payActivityInfo;


    /// <summary>
    /// Raised with true in OnEnable and false in OnDisable.
    /// </summary>
    public static event Action<bool> OnCarPaint;
    public static Action<string, int> OnDriftMarkPurchased;
    public static Action<string, int> OnTailSprayPurchased;
    /// <summary>
    /// Raised from UpdateButtons with the previewed entry's index whenever the tail spray tab has a
    /// valid preview; OnSelectTire is the drift mark counterpart.
    /// </summary>
    public static event Action<int> OnSelectNitro;
    public static event Action<int> OnSelectTire;

    private void Awake()
    {
        // Awake runs once per component lifetime, so the red dot key is written when the screen
        // object first wakes, not on every visit.
        PlayerPrefs.SetInt(RedDotKey.GarageDecorate.ToString(),1);
    }

    private void OnEnable()
    {
        car = CarManager.Instance.GetSelectedCar();
        carName.text = ScriptLocalization.Get(car.carDisplayName);

        _payActivityInfo = SingletonMono<ActivityManager>.Instance.GetActivityInfoByType<PayActivity>(ActivityType.Pay);
		// Drops the cached activity for players under its open level; for example, level 3 with
		// openLevel 5 leaves _payActivityInfo null.
		if(_payActivityInfo != null && EconomyHelper.Level < _payActivityInfo.conditions.openLevel){
			_payActivityInfo = null;
		}

        // Removed again in OnDisable, so rewards reach this screen only while it is enabled.
        ActivityManager.OnReward += OnRewardCallBack;
        if (OnCarPaint != null)
        {
            OnCarPaint(true);
        }
        // Every visit opens on the tail spray tab (index 0).
        OnClickTabButton(0);
    }

    public override void Update()
    {
        base.Update();
    }

    public void OnDisable()
    {
        CloudPlayerPrefs.Instance.Save();
        ActivityManager.OnReward -= OnRewardCallBack;
        if (OnCarPaint != null)
        {
            OnCarPaint(false);
        }
        // Turns the nitro and tire mark effects off when the screen closes.
        NitroManager.Instance.SetNitrosEnable(false);
        TireMarkManager.Instance.SetTireMarkEnable(false);
        _selectUIType = EnumDecorateUIType.None;
    }


    public void OnClickTabButton(int tabIndex)
    {
        // A repeat click on the tab that is already open changes nothing, and the button list is
        // not rebuilt.
        if (_selectUIType == (EnumDecorateUIType)tabIndex) {
            return;
        }

        _selectUIType = (EnumDecorateUIType)tabIndex;

        Debug.Log("[CarDecorateController] OnClickTabButton()  " + _selectUIType);

        // Lights only the entry whose position equals the tab index, so tabButtonLight is read in
        // enum order.
        for (int u = 0; u < tabButtonLight.Length; u++)
        {
            tabButtonLight[u].SetActive(u == tabIndex);
        }

        // Moves the content list back to its origin before it is refilled.
        contentParent.transform.localPosition = Vector3.zero;

        SetSkinButtons();

		// Refreshes the name label for the kept preview's index under the new tab; SetCarDecorate
		// blanks the label if that index is past the new list.
		if (preview != null) {
			SetCarDecorate (preview.skinID);
		}
    }

    public void SetSkinButtons()
    {
        // Old buttons are destroyed and forgotten first, so skinButtons holds only this tab's
        // items.
        Clear();

        bool isDriftMark = _selectUIType == EnumDecorateUIType.DriftMark;
        GameObject itemObj = isDriftMark ? NitroItemPrefab : TireItemPrefab;

        // The count comes from the active tab's list: TireMark for drift marks, Nitros otherwise.
        int count = isDriftMark ? TireMarkManager.Instance.TireMark.Count : NitroManager.Instance.Nitros.Count;
        for (int u = 0; u < count; u++)
        {
            // Each helper may also move preview onto the button that matches the car's stored
            // choice.
            var skinButton = isDriftMark ? InstantiateDriftMark(u) : InstantiateTailSpray(u);
            SkinItemController skinButtonUI = skinButton.GetComponent<SkinItemController>();
            skinButtonUI.gameObject.SetActive(true);
            skinButtonUI.GetComponentInChildren<ButtonHelper>().UpdateColors();
            // Taps route to OnSkinButton, which makes the tapped button the preview.
            skinButtonUI.OnSelectCallBack = OnSkinButton;
            skinButtons.Add(skinButtonUI);
        }

        // Falls back to the first button only when no preview exists at all; an existing preview
        // is left in place.
        if (preview == null && skinButtons != null && skinButtons.Count > 0)
        {
            preview = skinButtons[0];
        }

        UpdateButtons();
    }

    /// <summary>
    /// Builds one drift mark button from TireMark[index] and parents it under itemRoot, keeping
    /// layout-local coordinates; returns null when index is past the list.
    /// </summary>
    private SkinItemController InstantiateDriftMark(int index)
    {
        GameObject skinButtonObj = Instantiate(TireItemPrefab);
        SkinItemController skinButton = skinButtonObj.GetComponent<SkinItemController>();

        if (TireMarkManager.Instance.TireMark == null || TireMarkManager.Instance.TireMark.Count <= index)
        {
            return null;
        }

        CarTireMarkDef skin = TireMarkManager.Instance.TireMark[index];

        skinButton.transform.SetParent(itemRoot, false);
        // Decorations pass white as the pattern colour, while the paint screen passes each skin's
        // own patternColor.
        skinButton.InitSkin(skin.friendlyName, skin.price, index, skin.baseColor, skin.patternSprite, Color.white);

        if (index == car.GetSelectedDriftMarkIndex())
        {
            preview = skinButton;
        }
        return skinButton;
    }

    /// <summary>
    /// Same steps as InstantiateDriftMark, but reads Nitros and compares against the car's saved
    /// tail spray index.
    /// </summary>
    private SkinItemController InstantiateTailSpray(int index)
    {
        GameObject skinButtonObj = Instantiate(TireItemPrefab);
        SkinItemController skinButton = skinButtonObj.GetComponent<SkinItemController>();

        if (NitroManager.Instance.Nitros == null || NitroManager.Instance.Nitros.Count <= index)
        {
            return null;
        }

        CarNitroDef skin = NitroManager.Instance.Nitros[index];

        skinButton.transform.SetParent(itemRoot, false);
        skinButton.InitSkin(skin.friendlyName, skin.price, index, skin.baseColor, skin.patternSprite, Color.white);

        if (index == car.GetSelectedTailSprayIndex())
        {
            preview = skinButton;
        }

        return skinButton;
    }



    /// <summary>
    /// Sets only the name label for skinID under the active tab. An index past the list blanks the
    /// label; for example, skinID 4 with three entries gives an empty name.
    /// </summary>
    public void SetCarDecorate(int skinID)
    {
        if (_selectUIType == EnumDecorateUIType.DriftMark)
        {
            if (TireMarkManager.Instance.TireMark == null || TireMarkManager.Instance.TireMark.Count <= skinID)
            {
                itemName.text = string.Empty;
                return;
            }

            itemName.text = TireMarkManager.Instance.TireMark[skinID].friendlyName;
        }
        else
        {
            if (NitroManager.Instance.Nitros == null || NitroManager.Instance.Nitros.Count <= skinID)
            {
                itemName.text = string.Empty;
                return;
            }

            itemName.text = NitroManager.Instance.Nitros[skinID].friendlyName;
        }
    }

    /// <summary>
    /// Stores skinID on the car for the active tab's decoration kind, then redraws; ownership is
    /// not checked here.
    /// </summary>
    public void SelectCarDecorate(int skinID)
    {
        if (_selectUIType == EnumDecorateUIType.DriftMark)
        {
            car.SetDriftMark(skinID);
        }
        else
        {
            car.SetTailSpray(skinID);
        }

        UpdateButtons();
    }

    /// <summary>
    /// Redraws every button's locked, selected and preview state. It then configures the selection
    /// button for the preview and announces the preview through OnSelectTire or OnSelectNitro.
    /// </summary>
    private void UpdateButtons()
    {
        Debug.Log("update buttons");
        // Read once here, before the fallback below can change the car's stored index.
        int curSkinId = _selectUIType == EnumDecorateUIType.DriftMark ? car.GetSelectedDriftMarkIndex() : car.GetSelectedTailSprayIndex();

        bool hasSelected = false;
        for (int u = 0; u < skinButtons.Count; u++)
        {
            // An entry is locked when its manager reports it as not owned.
            bool isLocked = _selectUIType == EnumDecorateUIType.DriftMark ? !TireMarkManager.Instance.HasTire(skinButtons[u].skinID) : !NitroManager.Instance.HasNitro(skinButtons[u].skinID);
            bool isSelected = curSkinId == skinButtons[u].skinID;
            bool isPreview = preview == skinButtons[u];

            if (isSelected)
                hasSelected = true;

            skinButtons[u].UpdateSkin(isLocked, isSelected, isPreview);
        }

        // If the stored index matches no button (for example, a stored 5 with three entries),
        // index 0 is stored instead. SelectCarDecorate calls back into this method, which then
        // finds the button with skinID 0 selected.
        if (!hasSelected && skinButtons.Count > 0)
        {
            SelectCarDecorate(0);
        }

        DecorateBase decorate = null;
        bool isUnlocked = false;
        // Without a preview, the button states are drawn but the selection button and events are
        // left alone.
        if (null == preview)
        {
            return;
        }

        if (_selectUIType == EnumDecorateUIType.DriftMark)
        {
            // An out-of-range preview index stops here, before any event is raised.
            if (TireMarkManager.Instance.TireMark == null || TireMarkManager.Instance.TireMark.Count <= preview.skinID)
            {
                return;
            }

            CarTireMarkDef tire = TireMarkManager.Instance.TireMark[preview.skinID];
            decorate = tire;

            isUnlocked = TireMarkManager.Instance.HasTire(preview.skinID);
            if (OnSelectTire != null)
            {
                OnSelectTire(preview.skinID);
            }
        }
        else
        {
            if (NitroManager.Instance.Nitros == null || NitroManager.Instance.Nitros.Count <= preview.skinID)
            {
                return;
            }

            CarNitroDef nitro = NitroManager.Instance.Nitros[preview.skinID];
            decorate = nitro;

            isUnlocked = NitroManager.Instance.HasNitro(preview.skinID);
            if (OnSelectNitro != null)
            {
                OnSelectNitro(preview.skinID);
            }
        }

        if (null == decorate)
        {
            return;
        }

        // Compared with curSkinId as read at the start of this call.
        bool isSelected2 = curSkinId == preview.skinID;

        selectionButton.gameObject.SetActive(true);
        viewPay.SetActive(false);
        // The third argument is always true here; the paint screen passes its rare flag in that
        // slot.
        selectionButton.Set(isUnlocked, isSelected2, true, preview.price);

    }

    /// <summary>
    /// Tapping an item previews it: the states are redrawn first, then the name label is set.
    /// </summary>
    public void OnSkinButton(SkinItemController skinItem)
    {
        preview = skinItem;
        UpdateButtons();

        SetCarDecorate(preview.skinID);
    }

    /// <summary>
    /// Acts on the preview. An owned entry is equipped at once; a locked one opens a diamond-priced
    /// purchase popup. On confirmation the entry is bought from the backend, or, when the player
    /// cannot afford it, a bundle offer or the diamond shop is shown.
    /// </summary>
    public void OnSelectButton()
    {
        // Reads TireMark or Nitros at preview.skinID without a bounds check, so preview must index
        // a valid entry of the active list.
        bool isLocked = _selectUIType == EnumDecorateUIType.DriftMark ? !TireMarkManager.Instance.HasTire(preview.skinID) : !NitroManager.Instance.HasNitro(preview.skinID);

        //Pay

        DecorateBase decorate = null;
        if (_selectUIType == EnumDecorateUIType.DriftMark)
        {
            decorate = TireMarkManager.Instance.TireMark[preview.skinID];
        }
        else
        {
            decorate = NitroManager.Instance.Nitros[preview.skinID];
        }

        if (isLocked)
        {
            // Decorations are always priced in HARD currency, so only the diamond branch below can
            // run on a shortfall.
            CurrencyManager.CurrencyType currency = CurrencyManager.CurrencyType.HARD;
            PopupController.Instance.ShowDocoratePurchase(preview.paintName, car.prefabName, preview.skinID, decorate, currency, (bool ok) =>
            {
                if (ok)
                {
                    // These callbacks read preview and _selectUIType when they run, not when the
                    // popup was opened.
                    if (CurrencyManager.Instance.CanPurchase(currency, preview.price))
                    {
                        if (_selectUIType == EnumDecorateUIType.DriftMark)
                        {
                            // On success the entry is equipped and an economy record is uploaded,
                            // with the currency value and skin index each raised by one.
                            EconomyHelper.PurchaseTire(preview.skinID, (Backend.JsonResponse result) =>
                            {
                                if (result.success)
                                {
                                    SoundManager.Instance.PlaySound("PAINT");
                                    Debug.Log("DriftMark succesfully");
                                    SelectCarDecorate(preview.skinID);
                                    UpdateButtons();
                                    InfocManager.Instance.InfocUpLoad(InfocType.Economy, InfocEconomy.GetEconomyInfocDatas((int)currency + 1, preview.price,car.prefabName, preview.skinID + 1, preview.paintName, 107));

                                }
                                else
                                {
                                    // On failure an error popup is shown and the response is
                                    // logged; ownership and the equipped entry stay as they were.
                                    PopupController.Instance.ShowPlainText(ScriptLocalization.Get("ERROR"),
                                        ScriptLocalization.Get("ERROR_GENERIC"), null);
                                    Debug.LogError(result.json.ToString());
                                }
                                return;
                            });

                        }
                        else if (_selectUIType == EnumDecorateUIType.TailSpray)
                        {
                            EconomyHelper.PurchaseNitro(preview.skinID, (Backend.JsonResponse result) =>
                            {
                                if (result.success)
                                {
                                    SoundManager.Instance.PlaySound("PAINT");
                                    Debug.Log("TailSpray succesfully");
                                    SelectCarDecorate(preview.skinID);
                                    UpdateButtons();
                                    InfocManager.Instance.InfocUpLoad(InfocType.Economy, InfocEconomy.GetEconomyInfocDatas((int)currency + 1, preview.price,car.prefabName, preview.skinID + 1, preview.paintName, 108));
                                }
                                else
                                {
                                    PopupController.Instance.ShowPlainText(ScriptLocalization.Get("ERROR"),
                                        ScriptLocalization.Get("ERROR_GENERIC"), null);
                                    Debug.LogError(result.json.ToString());
                                }
                                return;
                            });
                        }
                    }
                    else if (currency == CurrencyManager.CurrencyType.HARD)
                    {
                        // Shows a bundle offer when one is available; otherwise asks whether to
                        // open the shop on its diamonds tab.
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
                return;
            });
        }
        else
        {
            // Owned entries are equipped without any popup.
            SelectCarDecorate(preview.skinID);
        }
    }

    /// <summary>
    /// Only a reward from the cached pay activity counts; it equips the current preview and
    /// redraws.
    /// </summary>
    private void OnRewardCallBack(int activityId)
    {
        if (this._payActivityInfo == null || this._payActivityInfo.id != activityId) { return; }

        SoundManager.Instance.PlaySound("PAINT");
        Debug.LogFormat("yellow", "OnPayActivity reward success and refresh skin id = {0}", preview.skinID);
        SelectCarDecorate(preview.skinID);
        UpdateButtons();
    }
    /// <summary>
    /// Collects itemRoot's children into a list, destroys them, then empties skinButtons; preview
    /// is not cleared.
    /// </summary>
    private void Clear()
    {
        var children = new List<GameObject>();

        foreach (Transform child in itemRoot)
            children.Add(child.gameObject);

        foreach (GameObject child in children)
            Destroy(child);

        skinButtons.Clear();
    }
}
