/*
 * Drives the garage panel for a car that is not yet unlocked. It shows either a level-requirement
 * message or the part-purchase controls, refreshes each part button from the parts the player
 * owns, and runs the buy flow for a clicked part. UpdateParts stores the car name in currentCar
 * and OnPartButton reads it back, so UpdateParts must run for a car before its part buttons are
 * clicked. A confirmed server unlock raises OnPartPurchased, marks the car unlocked once five
 * parts are owned, and opens the rewards menu. A player who cannot pay is sent to an offer or the
 * diamond shop.
 */
using UnityEngine;
using TMPro;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using I2.Loc;

public class CarUnlockMenuController : MonoBehaviour
{
    public TextMeshProUGUI partText;

    public GameObject partRoot;
    public GameObject availableRoot;
    /// <summary>
    /// Shown in place of partRoot only for the car whose prefab name matches
    /// ActivityUtils.FootBallWorldCup_CarName, and only when the player meets its level.
    /// </summary>
    public GameObject footBallWorldCupRoot;

    //lokalização do texto de mensagem "Lvl X"
    public TextMeshProUGUI availableText;
    /// <summary>
    /// OnEnable shows this button only while the free-diamond balance is above zero.
    /// </summary>
    public VideoButton voidButton;

    public GarageController garage;

    public GameObject pvpDrop;

    /// <summary>
    /// Empty until UpdateParts first runs. After that it holds the car that OnPartButton looks up.
    /// </summary>
    private string currentCar = string.Empty;

    /// <summary>
    /// Each helper gives the part type, icon, cost and currency for one part. UpdateParts refreshes
    /// them in list order.
    /// </summary>
    public List<UnlockButtonHelper> partButtons = new List<UnlockButtonHelper>();

    /// <summary>
    /// Raised with the car's prefab name and the helper's cost, and only after the server reports a
    /// successful unlock.
    /// </summary>
    public static event Action<string, int> OnPartPurchased;

    public void OnEnable()
    {
        // This is checked again on every enable, so the button follows the balance at the moment
        // the panel opens.
        voidButton.gameObject.SetActive(EconomyHelper.GetFreeDiamonds().getValue() > 0 ? true : false);
        voidButton.SetVedioFrom(vedioFromWhere.VEDIO_FROM_GARAGE);
        if (pvpDrop != null)
        {
            // Hidden here. UpdateParts shows it again when its tutorial condition holds.
            pvpDrop.SetActive(false);
        }
    }

    public void SetAvailable(CarInfo car)
    {
        int level = EconomyHelper.Level;

        int requiredLevel = car.requiredLevel;

        // Example: level 8 against requiredLevel 10 gives false. availableRoot then shows the
        // requirement, and both partRoot and footBallWorldCupRoot end up inactive.
        bool available = level >= requiredLevel;

        availableRoot.SetActive(!available);

        if (car.prefabName == ActivityUtils.FootBallWorldCup_CarName)
        {
            partRoot.SetActive(false);
            footBallWorldCupRoot.SetActive(available);
        }
        else
        {
            partRoot.SetActive(available);
            footBallWorldCupRoot.SetActive(false);
        }

        // The text is built even when the car is available, because availableRoot is hidden in
        // that case. The coloured "LEVEL 10" piece is passed as the only argument to the localized
        // CAR_UNLOCK_LEAGUE format.
        string levelString = "<color=green> " + ScriptLocalization.Get("LEVEL") + " " + requiredLevel + " </color>";

        availableText.text = string.Format(ScriptLocalization.Get("CAR_UNLOCK_LEAGUE"), levelString);
    }

    /// <summary>
    /// This overload is for callers that already know availability. It has no football-car case and
    /// leaves footBallWorldCupRoot as it is.
    /// </summary>
    public void SetAvailable(bool available, int requiredLevel)
    {
        partRoot.SetActive(available);
        availableRoot.SetActive(!available);

        string levelString = "<color=green> " + ScriptLocalization.Get("LEVEL") + " " + requiredLevel + " </color>";

        availableText.text = string.Format(ScriptLocalization.Get("CAR_UNLOCK_LEAGUE"), levelString);
    }

    public void OnPartButton(GameObject sender)
    {
        UnlockButtonHelper helper = sender.GetComponent<UnlockButtonHelper>();

        CarInfo car = CarManager.Instance.GetCarByName(currentCar);

        // The label is the localized car name followed by the localized part name, looked up by
        // its upper-cased key.
        string partName = ScriptLocalization.Get(car.carDisplayName) + " " + ScriptLocalization.Get(CarManager.Instance.GetPartName(helper.partType).ToUpper());

        // The callback gets whether the player confirmed. A false result does nothing.
        PopupController.Instance.ShowPartPurchase(partName, helper.icon.sprite, car.prefabName, car.GetSelectedSkinIndex(), helper.cost, car.unlockXp, (ok) =>
        {
            if (ok)
            {
                // Affordability is checked locally before EconomyHelper.Unlock makes the server
                // request.
                if (CurrencyManager.Instance.CanPurchase(helper.currencyType, helper.cost))
                {
                    int part = (int)helper.partType;

                    EconomyHelper.Unlock(currentCar, part, (result) =>
                    {
                        // On failure the player sees a generic error and the response JSON is
                        // logged. No event, sound or menu change follows.
                        if (!result.success)
                        {
                            PopupController.Instance.ShowPlainText(ScriptLocalization.Get("ERROR"), ScriptLocalization.Get("ERROR_GENERIC"), null, true, true);

                            Debug.LogError(result.json.ToString());

                            return;
                        }

                        if (OnPartPurchased != null)
                        {
                            OnPartPurchased(car.prefabName, helper.cost);
                        }

                        SoundManager.Instance.PlaySound("PURCHASE");

                        // The part count is read after the unlock. Buying the fifth part therefore
                        // turns this true, and the unlocked car id is then saved to the backend.
                        bool unlocked = CarManager.Instance.GetCarParts(car.prefabName).Count >= 5;

                        if (unlocked)
                        {
                            CarManager.Instance.SetUnlockedCarID(CarManager.Instance.GetCarIdByCar(car));

                            CloudPlayerPrefs.Instance.SaveToBackend(null);
                        }

                        Debug.Log("gained xp after part purchase");

                        // openState is set before OpenMenu so that the rewards menu opens on its
                        // XP view.
                        RaceRewardsMenuController.openState = RewardState.Xp;

                        MenuStateController.Instance.OpenMenu(MenuState.REWARDS);

                        Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.Economy, InfocEconomy.GetEconomyInfocDatas((int)helper.currencyType + 1, helper.cost, car.prefabName, 0, string.Empty, 101));
                    });
                }
                else if (MyAdManager.Instance.CanShowOffer("bundlepack1"))
                {
                    MyAdManager.Instance.ShowOffer("OUT_OF_DIAMONDS");
                }
                else
                {
                    PopupController.Instance.ConfirmationPopup(ScriptLocalization.Get("OUT_OF_DIAMONDS"), ScriptLocalization.Get("GO_SHOP_DIAMONDS"), (shopOk) =>
                    {
                        if (shopOk)
                        {
                            Debug.Log("can open diamonds now");

                            // The tab is set before OpenMenu so that the shop opens on it.
                            ShopTabController.openState = ShopState.DIAMONDS;

                            MenuStateController.Instance.OpenMenu(MenuState.SHOP);
                        }
                    }, true);
                }
            }
        });
    }

    public void UpdateParts(string carName)
    {
        currentCar = carName;

        List<CarManager.CarPart> parts = CarManager.Instance.GetCarParts(currentCar);

        // Example: three owned parts give "3/5 ", which fills the PARTS_GAINED format.
        string all = parts.Count + "/5 ";

        partText.text = string.Format(ScriptLocalization.Get("PARTS_GAINED"), all);

        // With all five parts owned, the garage's car selector refreshes its current entry.
        if (parts.Count >= 5)
        {
            garage.carSelector.UpdateCurrent();
        }

        for (int i = 0; i < partButtons.Count; i++)
        {
            // A button counts as owned when its part type is in the owned list. Every button is
            // passed the car's unlockPartPrice.
            bool ok = parts.Contains(partButtons[i].partType);

            partButtons[i].Set(ok, CarManager.Instance.GetCarByName(carName).unlockPartPrice);
        }

        if(pvpDrop != null)
        {
            pvpDrop.SetActive(false);
            // pvpDrop appears only for the car named "Lancia" once the garage tutorial key in
            // cloud prefs is 1. The loop stops at the first button whose part is not owned and
            // shows pvpDrop, so it stays hidden when every part is owned.
            if (currentCar == "Lancia" && CloudPlayerPrefs.Instance.GetInt(MenuTutorialController.Instance.TutorialKeyToGarage, 0) == 1)
            {
                for (int i = 0; i < partButtons.Count; i++)
                {
                    bool ok = parts.Contains(partButtons[i].partType);

                    partButtons[i].Set(ok, CarManager.Instance.GetCarByName(carName).unlockPartPrice);
                    if (!ok)
                    {
                        pvpDrop.SetActive(true);
                        break;
                    }
                }
            }
        }
    }
}
