/*
 * Runs the garage menu. On enable it fades the menu in, counts how many career tracks in a row the
 * player has cleared, and uses that count to unlock a reward car outright or to grant its parts in
 * tiers through NetCacheDataManager. It then rebuilds the car selector, may show a one-time rating
 * prompt, sets the class badge, and runs the tutorial checks. NextCar and PreviousCar move the
 * selector and then refresh the badge. SetNormalMenu and SetLockMenu switch between the owned-car
 * view and the unlock view. On disable it may save cloud prefs, raises OnGarageClosed, and turns
 * off nitro and tire-mark effects.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using System;
using I2.Loc;

public class GarageController : BaseMenuController {

    public CarSelectorSwap carSelector;

    public GameObject normalRoot;
    public GameObject unlockRoot;
    public GameObject lockIcon;
    public GameObject statsRoot;
    public TextMeshProUGUI statsText;
    public GameObject garageRender;
    public GameObject header;


    public Image carClass_S;
    public Image carClass_A;
    public Image carClass_B;
    public Image carClass_C;
    public Image carClass_D;
    public Image carClass_E;

    public List<Sprite> classImgs = new List<Sprite>();

    public Text classText;

    /// <summary>
    /// Raised from OnDisable every time this object is disabled, whichever menu opens next.
    /// </summary>
    public static event System.Action OnGarageClosed;

    /// <summary>
    /// Clears all six badges so that UpdateClassInfo can switch exactly one of them back on.
    /// </summary>
    public void hideAllClass()
    {
        carClass_S.gameObject.SetActive(false);
        carClass_A.gameObject.SetActive(false);
        carClass_B.gameObject.SetActive(false);
        carClass_C.gameObject.SetActive(false);
        carClass_D.gameObject.SetActive(false);
        carClass_E.gameObject.SetActive(false);
    }

    /// <summary>
    /// Maps carQuality 6 down to 1 onto badges S to E, so quality 5 shows the A badge. Any other
    /// value shows E and logs an error. The caption below uses a fixed localization key and does
    /// not depend on the car.
    /// </summary>
    public void UpdateClassInfo()
    {
        hideAllClass();
        CarInfo carInfo = carSelector.GetSelectedCar();
        switch (carInfo.carQuality)
        {
            case 6:
                carClass_S.gameObject.SetActive(true);
                break;
            case 5:
                carClass_A.gameObject.SetActive(true);
                break;
            case 4:
                carClass_B.gameObject.SetActive(true);
                break;
            case 3:
                carClass_C.gameObject.SetActive(true);
                break;
            case 2:
                carClass_D.gameObject.SetActive(true);
                break;
            case 1:
                carClass_E.gameObject.SetActive(true);
                break;
            default:
                carClass_E.gameObject.SetActive(true);
                Debug.LogError("shengming class type don't have");
                break;
        }

        classText.text = ScriptLocalization.Get("NEWHAND_FUNCTIONAL_DIALOGUE_12");
    }

    public override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Selects the car whose ID CarManager reports as previous, then rebuilds the selector menu
    /// around that same ID.
    /// </summary>
    public void ForceUpdateCar()
    {
        carSelector.SelectCar(CarManager.Instance.GetPreviousCarID());
        carSelector.UpdateCarMenu(CarManager.Instance.GetPreviousCarID());
    }


    /// <summary>
    /// Grants a cumulative set of parts for one car. For nType 2 this is BODY, and each higher
    /// value adds the next part: 3 adds SPOILER, 4 EXHAUST, 5 WING, and 6 WHEEL. Values outside 2
    /// to 6 grant nothing, but the cache is still written and the backend refreshed.
    /// </summary>
    private void unlockCareerPart(string carName,int nType)
    {
        // The read and the write use the same tag and bracket all the unlock calls, so every part
        // granted in one call is persisted by a single write.
        NetCacheDataManager.Instance.readJson("unlockCareerPart");

        switch (nType)
        {
            case 2:
                NetCacheDataManager.Instance.unlockPart(carName, (int)CarManager.CarPartType.BODY);
                break;
            case 3:
                NetCacheDataManager.Instance.unlockPart(carName, (int)CarManager.CarPartType.BODY);
                NetCacheDataManager.Instance.unlockPart(carName, (int)CarManager.CarPartType.SPOILER);
                break;
            case 4:
                NetCacheDataManager.Instance.unlockPart(carName, (int)CarManager.CarPartType.BODY);
                NetCacheDataManager.Instance.unlockPart(carName, (int)CarManager.CarPartType.SPOILER);
                NetCacheDataManager.Instance.unlockPart(carName, (int)CarManager.CarPartType.EXHAUST);
                break;
            case 5:
                NetCacheDataManager.Instance.unlockPart(carName, (int)CarManager.CarPartType.BODY);
                NetCacheDataManager.Instance.unlockPart(carName, (int)CarManager.CarPartType.SPOILER);
                NetCacheDataManager.Instance.unlockPart(carName, (int)CarManager.CarPartType.EXHAUST);
                NetCacheDataManager.Instance.unlockPart(carName, (int)CarManager.CarPartType.WING);
                break;
            case 6:
                NetCacheDataManager.Instance.unlockPart(carName, (int)CarManager.CarPartType.BODY);
                NetCacheDataManager.Instance.unlockPart(carName, (int)CarManager.CarPartType.SPOILER);
                NetCacheDataManager.Instance.unlockPart(carName, (int)CarManager.CarPartType.EXHAUST);
                NetCacheDataManager.Instance.unlockPart(carName, (int)CarManager.CarPartType.WING);
                NetCacheDataManager.Instance.unlockPart(carName, (int)CarManager.CarPartType.WHEEL);
                break;
            default:
                break;
        }
        NetCacheDataManager.Instance.writeJson(false,"unlockCareerPart");
        Backend.Instance.Refresh(null);
    }

    private void OnEnable()
    {

        MenuStateController.Instance.FadeIn();

        // The reward car is whichever car the config lists for track 4.
        string _carName = CareerPartRewardConfig.Instance.getUnlockPartByTrack(4).carName;
        economy econ = Singleton<NetCacheDataManager>.Instance.getEconomy();
        //检测去掉零赛段的实际赛段

        int nContinueTrail = 0;
        // Looks up show IDs 0 to 5 and skips any that have no track, so trailIDs holds at most six
        // track IDs, in show order.
        List<int> trailIDs = new List<int>();
        for (int i = 0; i < 6; i++)
        {
            TrackDef tempTrail = LevelManager.Instance.GetTrackByShowId(i);
            if (null == tempTrail)
                continue;

            trailIDs.Add(tempTrail.trackID);
        }

        // Counts the cleared tracks in a row from the first one. Index 0 counts even when its
        // level value is 0 or less. Counting stops at the first uncleared later track, or at a
        // track ID past the end of careerLevelInfo. Example: if the values are 0, 2, 1, 0 in
        // order, the count is 3.
        for (int i = 0; i < trailIDs.Count; i++)
        {
            if (econ.careerLevelInfo.Count<= trailIDs[i])
                break;

            //0测试赛段未通关 //非0测试赛段未通关
            if (econ.careerLevelInfo[trailIDs[i]] <= 0 && i != 0)
                break;

            nContinueTrail++;
        }

        if (!CarManager.Instance.IsCarUnlocked(_carName))
        {
            TrackDef tempTrail = LevelManager.Instance.GetTrackByShowId(5);
            // A full unlock needs more than five tracks in a row, meaning all six. It also needs
            // the track at show ID 5 to exist and to be cleared.
            if (null != tempTrail && nContinueTrail > 5 && tempTrail.trackID >= 0 && econ.careerLevelInfo[tempTrail.trackID] > 0)
            {
                NetCacheDataManager.Instance.unlockCarByName(_carName);
            }
            else
            {
                // Otherwise this checks whether every part due for the current count is already
                // unlocked. A single missing part makes unlockCareerPart grant the whole set for
                // that count. Counts of 0 or 1 leave antoUnlock true, so nothing is granted.
                bool antoUnlock = true;
                switch (nContinueTrail)
                {
                    case 2:
                        antoUnlock &= NetCacheDataManager.Instance.isPartUnlock(_carName, (int)CarManager.CarPartType.BODY);
                        break;
                    case 3:
                        antoUnlock &= NetCacheDataManager.Instance.isPartUnlock(_carName, (int)CarManager.CarPartType.BODY);
                        antoUnlock &= NetCacheDataManager.Instance.isPartUnlock(_carName, (int)CarManager.CarPartType.SPOILER);
                        break;
                    case 4:
                        antoUnlock &= NetCacheDataManager.Instance.isPartUnlock(_carName, (int)CarManager.CarPartType.BODY);
                        antoUnlock &= NetCacheDataManager.Instance.isPartUnlock(_carName, (int)CarManager.CarPartType.SPOILER);
                        antoUnlock &= NetCacheDataManager.Instance.isPartUnlock(_carName, (int)CarManager.CarPartType.EXHAUST);
                        break;
                    case 5:
                        antoUnlock &= NetCacheDataManager.Instance.isPartUnlock(_carName, (int)CarManager.CarPartType.BODY);
                        antoUnlock &= NetCacheDataManager.Instance.isPartUnlock(_carName, (int)CarManager.CarPartType.SPOILER);
                        antoUnlock &= NetCacheDataManager.Instance.isPartUnlock(_carName, (int)CarManager.CarPartType.EXHAUST);
                        antoUnlock &= NetCacheDataManager.Instance.isPartUnlock(_carName, (int)CarManager.CarPartType.WING);
                        break;
                    case 6:
                        antoUnlock &= NetCacheDataManager.Instance.isPartUnlock(_carName, (int)CarManager.CarPartType.BODY);
                        antoUnlock &= NetCacheDataManager.Instance.isPartUnlock(_carName, (int)CarManager.CarPartType.SPOILER);
                        antoUnlock &= NetCacheDataManager.Instance.isPartUnlock(_carName, (int)CarManager.CarPartType.EXHAUST);
                        antoUnlock &= NetCacheDataManager.Instance.isPartUnlock(_carName, (int)CarManager.CarPartType.WING);
                        antoUnlock &= NetCacheDataManager.Instance.isPartUnlock(_carName, (int)CarManager.CarPartType.WHEEL);
                        break;
                    default:
                        break;
                }
                if (!antoUnlock)
                    unlockCareerPart(_carName, nContinueTrail);
            }
        }

        // Runs after the unlock step, so any car or parts granted above are already in the cache
        // when the menu is rebuilt.
        carSelector.UpdateCarMenu(CarManager.Instance.GetPreviousCarID());
        Debug.Log("garage start");
        // The flag is cleared and "show_rate" is stored as soon as the prompt is shown, not when
        // it is answered. The store page opens only on a positive answer.
        if (LevelManager.Instance.m_bShowRateFlag)
        {
            Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.PayActivity, InfocActivity.GetPageActionInfocDatas(InfocActivityType.RatingContinue, InfocActivityId.RatingPage));
            PopupController.Instance.ShowRate((bool ok) =>
            {
                if (ok)
                {
                    Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.PayActivity, InfocActivity.GetPageActionInfocDatas(InfocActivityType.RatingContinue, InfocActivityId.RatingPageYes));
                    Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
                }
            }, true);

            PlayerPrefs.SetInt("show_rate", 1);
            LevelManager.Instance.m_bShowRateFlag = false;

            
        }
        UpdateClassInfo();
        MenuTutorialController.Instance.CheckTutorialGarage(carSelector);
        MenuTutorialController.Instance.CheckTutorialGarageSkin();

        // The skip flag is reset before the dialogue, so each request shows the talk at most once.
        if (CarManager.Instance.needSkipToGarage)
        {
            CarManager.Instance.needSkipToGarage = false;
            if (MenuTutorialController.Instance!=null&& MenuTutorialController.Instance.uiTalk != null)
            {
                MenuTutorialController.Instance.uiTalk.ShowTalk(ScriptLocalization.Get("NEWHAND_FUNCTIONAL_DIALOGUE_06"), 0f, () =>
                {
                });
            }
        }

        // When the tutorial needs the garage, this logs the tutorial event and shows the dialogue.
        // Closing the dialogue marks the tutorial key in cloud prefs, refreshes the unlock menu
        // parts for a fixed car name, and shows the back-button hint if there is one.
        if (MenuTutorialController.Instance.isNeedToOpenGarage() && MenuTutorialController.Instance != null && MenuTutorialController.Instance.uiTalk != null)
        {
            MenuTutorialController.Instance.InfocUploadTutorial(InfocActivityActionId.NewHandGarageTalk);
            MenuTutorialController.Instance.uiTalk.ShowTalk(ScriptLocalization.Get("NEWHAND_FUNCTIONAL_DIALOGUE_05"), 0f, () =>
            {
                CloudPlayerPrefs.Instance.SetInt(MenuTutorialController.Instance.TutorialKeyToGarage, 1);
                unlockRoot.GetComponent<CarUnlockMenuController>().UpdateParts("Lancia");

                if (MenuTutorialController.Instance.clickBackGarage != null)
                {
                    MenuTutorialController.Instance.clickBackGarage.SetActive(true);
                }
            });
        }
     }

    /// <summary>
    /// Does nothing when no car is selected. Otherwise it shows stats keyed by the car's prefab
    /// name.
    /// </summary>
    void UpdateStats()
    {
        CarInfo car = carSelector.GetSelectedCar();
        if (car != null)
        {
            statsText.text = GetStats(car.prefabName);
        }
    }


    /// <summary>
    /// Builds two lines, time played and wins, and ends each with a newline.
    /// </summary>
    string GetStats(string car)
    {
        string stats = string.Empty;
        stats += ScriptLocalization.Get("TIME_PLAYED")  + ": " + Utils.HumanTime(StatsHelper.GetCarTime(car), false) + "\n";
        stats += ScriptLocalization.Get("WINS") + ": " + StatsHelper.GetCarWins(car) + "\n";
        return stats;
    }


    /// <summary>
    /// Cloud prefs are saved only when the current menu state is not paint, upgrade or decorate.
    /// The event and the two effect shutdowns run on every disable.
    /// </summary>
    private void OnDisable()
    {
        if (MenuStateController.Instance.GetMenuState() != MenuState.PAINT &&
            MenuStateController.Instance.GetMenuState() != MenuState.UPGRADE &&
            MenuStateController.Instance.GetMenuState() != MenuState.DECORATE)
        {
            CloudPlayerPrefs.Instance.Save();
        }
        if (OnGarageClosed != null)
        {
            OnGarageClosed();
        }
        NitroManager.Instance.SetNitrosEnable(false);
        TireMarkManager.Instance.SetTireMarkEnable(false);
    }


    /// <summary>
    /// TrySelectCar runs before the roots switch. This view shows normal controls, hides the unlock
    /// panel and lock icon, and refreshes the stats text.
    /// </summary>
    public void SetNormalMenu()
    {
        carSelector.TrySelectCar();
        normalRoot.SetActive(true);
        unlockRoot.SetActive(false);
        lockIcon.SetActive(false);
        header.SetActive(true);
        statsRoot.SetActive(true);
        UpdateStats();
    }

    /// <summary>
    /// The reverse of SetNormalMenu. It hands the selected car to the unlock panel, and leaves the
    /// stats text as it was.
    /// </summary>
    public void SetLockMenu()
    {
        normalRoot.SetActive(false);
        unlockRoot.SetActive(true);
        lockIcon.SetActive(true);
        header.SetActive(true);
        statsRoot.SetActive(true);
        unlockRoot.GetComponent<CarUnlockMenuController>().SetAvailable(carSelector.GetSelectedCar());
    }

    /// <summary>
    /// These three only change the menu state. If OpenMenu sets that state before this object is
    /// disabled, OnDisable skips the cloud save.
    /// </summary>
    public void OpenUpgrade()
    {
        MenuStateController.Instance.OpenMenu(MenuState.UPGRADE);
    }

    public void OpenPaint()
    {
        MenuStateController.Instance.OpenMenu(MenuState.PAINT);
    }
    public void OpenDecorate()
        {
        MenuStateController.Instance.OpenMenu(MenuState.DECORATE);
    }

    

    /// <summary>
    /// The badge is refreshed after the selector moves, so it matches the newly selected car.
    /// </summary>
    public void NextCar()
    {
        carSelector.OnNextButton();
        UpdateClassInfo();
    }

    public void PreviousCar()
    {
        carSelector.OnPreviousButton();
        UpdateClassInfo();
    }


}
