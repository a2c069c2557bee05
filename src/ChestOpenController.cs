/*
 * Runs the chest-reward screen. OpenChest loads a chest through a ChestHelper, sets the title, the
 * star/crown bar and the button layout, then after one second shows the chest, and one second
 * later shows the claim, upgrade or bonus buttons. Each button handler sets the chest's upgrade or
 * double-reward flags and calls ClaimChest. ClaimChest starts a trophy move and the server claim
 * together and polls until both finish. ShowChestItem then reveals the items through a fixed set
 * of display slots, and the exit button's AnimateOut fades the chest and reports back through the
 * callback given to OpenChest. Update reads the animationDone, claimDone and forceButton flags
 * every frame to decide whether the chest button can be pressed.
 */
using DG.Tweening;
using I2.Loc;
using VallaNex;
using Action = System.Action;
using static VallaNex.Easing;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The display, item, target, duplicate and x2 lists are parallel and indexed by display slot, so
/// each must have at least as many entries as itemDisplays, or a slot lookup will throw.
/// </summary>
public class ChestOpenController : ActionBehaviour
{
    public Transform itemRoot;
    public Transform titleRoot;
    public GameObject lockIcon;
    public GameObject countRoot;
    public TextMeshProUGUI countText;
    public ChestController chestController;

    /// <summary>
    /// Flying item icons, one per display slot; each is dropped at itemRoot and then moved under
    /// the itemTargets entry of the same index.
    /// </summary>
    public List<Transform> items = new List<Transform>();
    public List<Transform> itemTargets = new List<Transform>();
    public List<Transform> displayRoots = new List<Transform>();
    public List<GameObject> duplicateRoots = new List<GameObject>();
    public TextMeshProUGUI duplicateAmount;
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI normalButtonText;
    public GameObject trophyRender;
    public GameObject loadingIndicator;

    /// <summary>
    /// Index into the chest's item list of the next item to reveal; it is reset to 0 by OpenChest,
    /// AnimateOut and the go-to-shop path.
    /// </summary>
    private int currentItem;
    /// <summary>
    /// Receives true when the screen closes through AnimateOut and false when the player leaves for
    /// the key shop.
    /// </summary>
    private Action<bool> callback;

    public ChestHelper chestHelper { get; private set; }

    /// <summary>
    /// True once the intro or claim trophy animation has finished; together with claimDone and
    /// forceButton it gates the chest button in Update.
    /// </summary>
    private bool animationDone = false;
    /// <summary>
    /// Set only by the ChestHelper.ClaimChest completion callback; WaitTimeClaimChest waits for it
    /// and animationDone before revealing items.
    /// </summary>
    private bool serverDataDone = false;

    /// <summary>
    /// Static flag set true whenever a chest loads; nothing in this class sets it back to false.
    /// </summary>
    public static bool chestPurkka = false;
    private bool claimDone = false;
    /// <summary>
    /// While true, Update keeps the chest button disabled; a duplicate item sets it and
    /// OnConvertButton clears it.
    /// </summary>
    private bool forceButton = false;

    /// <summary>
    /// Raised synchronously at the end of a successful OpenChest, before the one-second delayed
    /// intro animation runs.
    /// </summary>
    public static event Action OnAnimateIn = null;

    /// <summary>
    /// Set during the delayed intro only for matchmaking chests, from whether
    /// LeagueProgressController.DeltaRank changed.
    /// </summary>
    public bool WasLeagueGame { get; set; }

    public List<ChestItemDisplayController> itemDisplays = new List<ChestItemDisplayController>();
    public List<GameObject> chestItems = new List<GameObject>();

    public List<TextMeshProUGUI> duplicateAmounts = new List<TextMeshProUGUI>();
    public List<TextMeshProUGUI> duplicateNames = new List<TextMeshProUGUI>();

    public GameObject CareerBarRoot;
    public GameObject Star_1;
    public GameObject Star_2;
    public GameObject Star_3;
    public GameObject Crown_1;
    public GameObject Crown_2;
    public GameObject Crown_3;
    public GameObject TitleBarRoot;

    public GameObject NormalButtonRoot;
    public Localize normalButtonOkContent;
    public GameObject UpgradeButtonRoot;
    public GameObject BounsButtonRoot;
    public GameObject ExitButtonObject;

    public GameObject KeyLastNumRoot;
    public TextMeshProUGUI KeyNumText;

    private void Awake()
    {
        WasLeagueGame = false;
        // Every display slot is later restored to this single position, so displayRoots[0] must
        // exist and sit where all slots should rest.
        displayRootPosition = displayRoots[0].GetComponent<RectTransform>().anchoredPosition3D;
    }

    private void OnEnable()
    {
        // Clears any loading state left from a claim that was still pending when the panel was
        // last disabled.
        loadingIndicator.SetActive(false);
    }

    /// <summary>
    /// Resets the rank icons, key counter and all four buttons before a chest is shown, then fills
    /// the title bar from the chest's startCount.
    /// </summary>
    private void OperateStarInfo()
    {
        Star_1.SetActive(false);
        Star_2.SetActive(false);
        Star_3.SetActive(false);
        Crown_1.SetActive(false);
        Crown_2.SetActive(false);
        Crown_3.SetActive(false);

        KeyLastNumRoot.SetActive(false);

        // A positive startCount shows the career bar in place of the plain title text.
        if (chestHelper.Chest.startCount > 0)
        {
            TitleBarRoot.SetActive(true);
            CareerBarRoot.SetActive(true);
            titleText.gameObject.SetActive(false);

            // Values 1–3 light that many stars and 4–6 light 1–3 crowns; for example, 5 shows
            // Crown_1 and Crown_2. A value above 6 still shows the career bar but lights no icon.
            switch (chestHelper.Chest.startCount)
            {
                case 1:
                    Star_1.SetActive(true);
                    break;
                case 2:
                    Star_1.SetActive(true);
                    Star_2.SetActive(true);
                    break;
                case 3:
                    Star_1.SetActive(true);
                    Star_2.SetActive(true);
                    Star_3.SetActive(true);
                    break;
                case 4:
                    Crown_1.SetActive(true);
                    break;
                case 5:
                    Crown_1.SetActive(true);
                    Crown_2.SetActive(true);
                    break;
                case 6:
                    Crown_1.SetActive(true);
                    Crown_2.SetActive(true);
                    Crown_3.SetActive(true);
                    break;
            }
        }
        else
        {
            TitleBarRoot.SetActive(false);
            CareerBarRoot.SetActive(false);
            titleText.gameObject.SetActive(true);
        }

        BounsButtonRoot.gameObject.SetActive(false);
        NormalButtonRoot.gameObject.SetActive(false);
        UpgradeButtonRoot.gameObject.SetActive(false);
        ExitButtonObject.SetActive(false);

        EconomyHelper.IntervalHelper keys = EconomyHelper.GetChestBoost();
        int currentKeys = keys.getValue();
        // The sell button appears only when the player has no keys left and the key supply is not
        // infinite.
        if (keys.infiniteValue || currentKeys > 0)
        {
            paiweiSellButton.SetActive(false);
        }
        else
        {
            paiweiSellButton.SetActive(true);
        }

    }

    /// <summary>
    /// Returns false and calls onComplete(true) at once when no chest matches the given types;
    /// otherwise it sets up the screen, schedules the intro and returns true, and onComplete fires
    /// later from AnimateOut or the shop path.
    /// </summary>
    public bool OpenChest(Action<bool> onComplete, Action<string, string> onError, params string[] types)
    {
        // Clears the double-reward flag from a previous chest, because ShowItemAnimation doubles
        // gold and diamond values while it is set.
        _bIsPlayVideoX2  = false;
        flowEffect.SetActive(true);

        claimDone = false;
        animationDone = false;

        
        trophyRender.GetComponent<Button>().interactable = false;

        Debug.Log("OpenChest: " + String.Join(",", types));

        loadingIndicator.SetActive(false);

        foreach (var item in items)//reset
        {
            item.gameObject.SetActive(false);
        }

        currentItem = 0;
        callback = onComplete;
        // A new helper is created per chest, so chestHelper.Chest always refers to the chest
        // loaded by the latest call.
        chestHelper = new ChestHelper(onError);

        if (chestHelper.LoadChest(types))
        {
            OperateStarInfo();

            string source = chestHelper.Chest.chestSource;
            // Drops any actions still queued from a previous chest before new delays are
            // scheduled.
            actionHandler.ClearActions();
            gameObject.SetActive(true);

            trophyRender.gameObject.SetActive(false);
            Debug.Log("Chest found");

            chestPurkka = true;

            lockIcon.SetActive(true);
            _ButtonCareer.SetActive(false);
            _ButtonNormal.gameObject.SetActive(true);

            int playTime = PriviFenSDKUtils.Instance.getShowDoubleGiftIndex();
            int isABTEST = PriviFenSDKUtils.Instance.getShowDoubleGiftMCCABTest();
            bool mccIsA = (isABTEST == 1);
            int tracks = LevelManager.Instance.GetTrackCount();
            if (mccIsA)
            {
                playTime = 1;
            }
            playTime = playTime < 0 ? 2 : (playTime >= tracks ? (tracks - 1) : playTime);

            normalButtonOkContent.Term = "NORMAL_CLAIM";
            // The video option counts as unlocked while the player's level is at or below the
            // cloud-stored "vedioUnlockLevel" value, which defaults to 4.
            bool unLockVedio = ExperienceManager.Instance.GetExperienceLevel().currentLevel <= CloudPlayerPrefs.SharedInstance.GetInt("vedioUnlockLevel", 4);
            //完成动画后显示视频按钮还是claim的按钮
            if (source == "career_sack")
            {
                // In the unlocked case the normal button is hidden and its label changed to OPEN;
                // ShowChestShowAnimation later decides which button root actually appears.
                if (unLockVedio)
                {
                    _ButtonCareer.SetActive(false);
                    _ButtonNormal.gameObject.SetActive(false);
                    normalButtonText.text = ScriptLocalization.Get("OPEN");
                }
                else
                {
                    _ButtonCareer.SetActive(false);
                    _ButtonNormal.gameObject.SetActive(true);
                }
                _ButtonNormal.SetVedioFrom(vedioFromWhere.VEDIO_FROM_CAREER);
                titleText.text = ScriptLocalization.Get("REWARD_CAREER_CROWN");
            }
            else if (source == "career_chest")
            {
                if (unLockVedio)
                {
                    _ButtonCareer.SetActive(false);
                    _ButtonNormal.gameObject.SetActive(false);
                    normalButtonText.text = ScriptLocalization.Get("OPEN");
                }
                else
                {
                    _ButtonCareer.SetActive(false);
                    _ButtonNormal.gameObject.SetActive(true);
                }
                _ButtonNormal.SetVedioFrom(vedioFromWhere.VEDIO_FROM_CAREER);
                titleText.text = ScriptLocalization.Get("REWARD_CAREER");
            }
            else if (source == "matchmaking")
            {
                _ButtonPaiWei.SetVedioFrom(vedioFromWhere.VEDIO_FROM_PAIWEI);
                titleText.text = ScriptLocalization.Get("REWARD_RANKED");
            }
            else if (source == "leagueUp")//联赛王冠箱
            {
                if (unLockVedio)
                {
                    _ButtonNormal.gameObject.SetActive(false);
                    normalButtonText.text = ScriptLocalization.Get("OPEN");
                }
                else
                {
                    _ButtonNormal.gameObject.SetActive(true); 
                }
                _ButtonNormal.SetVedioFrom(vedioFromWhere.VEDIO_FROM_LEAGUEUP);
                titleText.text = ScriptLocalization.Get("REWARD_LEAGUE_UP");
            }
            else if (source == "levelUp")
            {
                if (unLockVedio)
                {
                    _ButtonNormal.gameObject.SetActive(false);
                    normalButtonText.text = ScriptLocalization.Get("OPEN");
                }
                else
                {
                    _ButtonNormal.gameObject.SetActive(true);
                }
                _ButtonNormal.SetVedioFrom(vedioFromWhere.VEDIO_FROM_LEVELUP);
                titleText.text = ScriptLocalization.Get("REWARD_LEVEL_UP");
            }
            else if (source == "dailychallenge")
            {
                _ButtonNormal.SetVedioFrom(vedioFromWhere.VEDIO_RROM_DAYFIGHT);
                titleText.text = ScriptLocalization.Get("REWARD_DAILY_CHALLENGE");
            }
            else if (source == "bonus")
            {
                _ButtonBounse.SetVedioFrom(vedioFromWhere.VEDIO_FROM_SHENMI);
                titleText.text = ScriptLocalization.Get("REWARD_BONUS");
            }
            else if (source == ChestHelper.SpecialOfferChest)
            {
                titleText.text = ScriptLocalization.Get("REWARD_BONUS");
                normalButtonOkContent.Term = "CLAIM";
                _ButtonCareer.SetActive(false);
                _ButtonNormal.gameObject.SetActive(false);
            }
            else
            {
                titleText.text = ScriptLocalization.Get("YOU_WON_CHEST");
            }
            
            // After a one-second delay the chest appears and its intro starts; the delayed
            // callback is tied to this panel's game object.
            Singleton.Instance.actionHandler.Delay(1).Func(gameObject, go =>
            {
                Debug.Log("Start chest animations");

                if (chestHelper.Chest.chestSource == ChestHelper.MatchmakingChest)
                {
                    WasLeagueGame = (LeagueProgressController.DeltaRank != 0);
                }
                AnimateIn();

                ShowChestShowAnimation();
                if (chestHelper.Chest.isUpgraded)
                {
                    lockIcon.SetActive(true);
                }
            });
            // This event fires right away, before the delayed intro starts.
            if (OnAnimateIn != null)
                OnAnimateIn();
            return true;
        }
        else
        {
            Debug.Log("Chest NOT found");
            // Nothing was loaded, so the caller's completion runs at once with true.
            onComplete(true);
            return false;
        }
    }

    /// <summary>
    /// Shows the trophy instantly at full opacity and normal scale; this undoes the fade and 1.25×
    /// scale left by a previous AnimateOut.
    /// </summary>
    private void AnimateIn()
    {
        Debug.Log("chest animate in");
        SoundManager.Instance.PlaySound("CHEST_APPEAR");
        trophyRender.gameObject.SetActive(true);
        trophyRender.GetComponent<CanvasGroup>().alpha = 1;
        trophyRender.transform.localScale = Vector3.one * 1.0f;
    }

    /// <summary>
    /// Fades the trophy to 0 and scales it from 1 to 1.25 over 0.4 s. When that ends, it hides the
    /// slots, resets currentItem, reports true to the callback and then disables this panel.
    /// </summary>
    private void AnimateOut()
    {
        Debug.Log("chest AnimateOut");

        actionHandler.FadeTo(trophyRender, 0, 0.4f, EasingType.SINE_OUT);
        actionHandler.ScaleTo(trophyRender, Vector3.one, Vector3.one * 1.25f, 0.4f, EasingType.SINE_OUT).Func(gameObject, go =>
        {
            foreach (var display in displayRoots)
            {
                display.gameObject.SetActive(false);
            }

            currentItem = 0;
            callback(true);

        }).Disable(gameObject);

    }

    /// <summary>
    /// Replaces the content of a duplicate's slot with its sell item (ci here is the caller's
    /// toSellItem). It snaps the slot back into place without the reveal delay and plays that
    /// item's sound.
    /// </summary>
    public void  operateDumpliceCard(ChestItem ci ,int displayIndex)
    {
        ChestItemDisplayController itemDisplay = itemDisplays[displayIndex];
        Transform displayRoot = displayRoots[displayIndex];
        Transform item = items[displayIndex];
        Transform target = itemTargets[displayIndex];
        GameObject duplicateObj = duplicateRoots[displayIndex];
        TextMeshProUGUI duplicateCount = duplicateAmounts[displayIndex];
        TextMeshProUGUI duplicateName = duplicateNames[displayIndex];

        
        if (ci.type == ChestItemType.GOLD)
        {
            itemDisplay.ShowCurrency(ScriptLocalization.Get("COINS"), ci.value, CurrencyManager.CurrencyType.SOFT);
        }
        else if (ci.type == ChestItemType.PREMIUM)
        {
            itemDisplay.ShowCurrency(ScriptLocalization.Get("DIAMONDS"), ci.value, CurrencyManager.CurrencyType.HARD);
        }
        else if (ci.type == ChestItemType.SKIN)
        {
            itemDisplay.ShowSkin(ci.carName, ci.value, ci.isNew);
            // A sell item that is itself a non-new skin shows the duplicate overlay again and
            // locks the chest button until OnConvertButton runs.
            if (!ci.isNew)
            {
                trophyRender.gameObject.GetComponent<Button>().interactable = false;
                forceButton = true;
                duplicateObj.SetActive(true);
                duplicateCount.text = ci.duplicateValue.ToString();
            }
        }
        // Parenting to itemRoot and zeroing the local position puts the icon at itemRoot's spot;
        // reparenting to the target with world position kept leaves it there visually.
        item.transform.SetParent(itemRoot, true);
        item.transform.localPosition = Vector3.zero;
        item.transform.SetParent(target, true);
        displayRoot.gameObject.SetActive(true);
        displayRoot.GetComponent<RectTransform>().anchoredPosition3D = displayRootPosition;
        displayRoot.transform.localScale = Vector3.one;

        if (ci.type == ChestItemType.GOLD)
        {
            SoundManager.Instance.PlaySound("COINS_GAINED");
        }
        else if (ci.type == ChestItemType.PREMIUM)
        {
            SoundManager.Instance.PlaySound("DIAMONDS_GAINED");
        }
        else if (ci.type == ChestItemType.PART)
        {
            SoundManager.Instance.PlaySound("CAR_PART");
        }
    }

    /// <summary>
    /// Reveals one chest item in the given slot. It fills the slot's display, flies the item icon
    /// out of the chest after 0.15 s, and shows the slot 0.55 s later, when the 0.4 s jump has
    /// ended. Non-new items are swapped for their sell item after about 2.1 s.
    /// </summary>
    public void ShowItemAnimation(ChestItem ci,int displayIndex)
    {
        ChestItemDisplayController itemDisplay = itemDisplays[displayIndex];
        Transform displayRoot = displayRoots[displayIndex];
        Transform item = items[displayIndex];
        Transform target = itemTargets[displayIndex];
        GameObject duplicateObj = duplicateRoots[displayIndex];
        TextMeshProUGUI duplicateCount = duplicateAmounts[displayIndex];
        TextMeshProUGUI duplicateName = duplicateNames[displayIndex];

        // Once every item has been shown, the call closes the screen instead of revealing
        // anything.
        if (currentItem >= chestHelper.Chest.chestItems.Count)
        {
            AnimateOut();
            return;
        }
        SoundManager.Instance.PlaySound("CHEST_OPEN");

        // After the double-reward video, gold and diamond amounts are shown at twice their value;
        // for example, 100 coins display as 200. Skins and parts are not scaled.
        int itemValueShowTime = 1;
        if (_bIsPlayVideoX2)
        {
            itemValueShowTime = 2;
        }

        if (ci.type == ChestItemType.GOLD)
        {
            itemDisplay.ShowCurrency(ScriptLocalization.Get("COINS"), ci.value * itemValueShowTime, CurrencyManager.CurrencyType.SOFT, itemValueShowTime == 2);
        }
        else if (ci.type == ChestItemType.PREMIUM)
        {
            itemDisplay.ShowCurrency(ScriptLocalization.Get("DIAMONDS"), ci.value * itemValueShowTime, CurrencyManager.CurrencyType.HARD, itemValueShowTime == 2);
        }
        else if (ci.type == ChestItemType.SKIN)
        {
            itemDisplay.ShowSkin(ci.carName, ci.value, ci.isNew);
        }
        else if (ci.type == ChestItemType.PART)
        {
            string partName = ScriptLocalization.Get(CarManager.Instance.GetPartName((CarManager.CarPart)ci.value).ToUpper());
            string carName = ScriptLocalization.Get(CarManager.Instance.GetCarByName(ci.carName).carDisplayName);
            itemDisplay.ShowPart(ci.carName, (CarManager.CarPart)ci.value, carName + " " + partName, ci.isNew);
        }

        // Duplicate path: lock the chest button and show the duplicate count. After 2 s the slot
        // animator is set to state 2, and 0.09 s later the sell item takes the slot.
        if (!ci.isNew)
        {
            trophyRender.gameObject.GetComponent<Button>().interactable = false;

            forceButton = true;
            duplicateObj.SetActive(true);
            duplicateCount.text = ci.duplicateValue.ToString();
            //close the pictrue
            actionHandler.Delay(2.0f).Func(displayRoot.gameObject, go =>
            {
                itemDisplay.animator.SetInteger("state", 2);
                //show icon
                actionHandler.Delay(0.09f).Func(displayRoot.gameObject, go1 =>
                {
                    operateDumpliceCard(ci.toSellItem , displayIndex);
                });
            });
        }

        // Shows how many items remain after this one; with 5 items and currentItem 0 it reads 4.
        // ShowChestItem increments currentItem only after this call.
        countText.text = (chestHelper.Chest.chestItems.Count - currentItem - 1).ToString();

        chestController.OpenChest();

        item.transform.SetParent(itemRoot, true);
        item.transform.localPosition = Vector3.zero;
        item.transform.SetParent(target, true);
        // The icon is enabled after 0.15 s, jumps with a height of 30% of screen height for 0.4 s,
        // and is then hidden again.
        actionHandler.Delay(0.15f).Enable(item.gameObject)
            .JumpTo(item.gameObject, Vector3.zero, Screen.height * 0.3f, 0.4f, EasingType.SINE_IN_OUT)
            .Disable(item.gameObject);

        // The slot is hidden and parked off-screen at x = -1000 until the jump ends, then returns
        // to the saved position at scale 1.
        displayRoot.gameObject.SetActive(false);
        displayRoot.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-1000, 0, 0);
        actionHandler.Delay(0.55f).Func(gameObject, go =>
        {
            displayRoot.gameObject.SetActive(true);
            displayRoot.GetComponent<RectTransform>().anchoredPosition3D = displayRootPosition;
            displayRoot.transform.localScale = Vector3.one;

            if (ci.type == ChestItemType.GOLD)
            {
                SoundManager.Instance.PlaySound("COINS_GAINED");
            }
            else if (ci.type == ChestItemType.PREMIUM)
            {
                SoundManager.Instance.PlaySound("DIAMONDS_GAINED");
            }
            else if (ci.type == ChestItemType.PART)
            {
                SoundManager.Instance.PlaySound("CAR_PART");
            }
        });
    }

    /// <summary>
    /// Shows the chest model and centres the trophy 60 units above the middle. After one second it
    /// marks the intro done and shows the buttons that fit the chest's source and upgrade state.
    /// </summary>
    public void ShowChestShowAnimation()
    {
        animationDone = false;

        Debug.Log("ShowChestShowAnimation");
        // Career sacks and bonus chests use fixed chest visuals; every other source shows the
        // chest's own type.
        if (chestHelper.Chest.chestSource == ChestHelper.CareerSack)
        {
            chestController.ShowChest(ChestType.SACK);
        }
        else if (chestHelper.Chest.chestSource == "bonus")
        {
            chestController.ShowChest(ChestType.BONUS);
        }
        else
        {
            chestController.ShowChest(chestHelper.Chest.type);
        }
        RectTransform r = trophyRender.GetComponent<RectTransform>();
        r.anchorMin = new Vector2(0.5f, 0.5f);
        r.anchorMax = new Vector2(0.5f, 0.5f);
        r.anchoredPosition = new Vector2(0, 60);
        countRoot.SetActive(false);
        actionHandler.Delay(1).Func(gameObject, delegate (GameObject go)
        {
            // Changing the anchors to the right edge would move the rect, so the local position is
            // cached and restored to keep the trophy where it is.
            Vector3 localCache = r.localPosition;
            r.anchorMin = new Vector2(1, 0.5f);
            r.anchorMax = new Vector2(1, 0.5f);
            r.localPosition = localCache;

            animationDone = true;

            string type = chestHelper.Chest.chestSource;

            // Bonus chests always get the bonus buttons; other chests get the upgrade button until
            // they are upgraded, and the normal claim button after that.
            if (type == "bonus")
            {
                BounsButtonRoot.gameObject.SetActive(true);
                NormalButtonRoot.gameObject.SetActive(false);
                UpgradeButtonRoot.gameObject.SetActive(false);
            }
            else if (!chestHelper.Chest.isUpgraded )
            {
                BounsButtonRoot.gameObject.SetActive(false);
                NormalButtonRoot.gameObject.SetActive(false);
                UpgradeButtonRoot.gameObject.SetActive(true);

                KeyLastNumRoot.SetActive(true);
                EconomyHelper.IntervalHelper keys = EconomyHelper.GetChestBoost();
                int currentKeys = keys.getValue();

                if (keys.infiniteValue)
                {
                    // With infinite keys the counter shows sprite 0 from the text's sprite asset
                    // in place of a number.
                    KeyNumText.text = "<sprite=0>";
                }
                else
                {
                    // Shows keys as current/max, for example "3/5".
                    KeyNumText.text = currentKeys + "/" + keys.maxValue;
                }
            }
            else
            {
                BounsButtonRoot.gameObject.SetActive(false);
                NormalButtonRoot.gameObject.SetActive(true);
                UpgradeButtonRoot.gameObject.SetActive(false);
            }
        });
    }

    public void Update()
    {
        // The chest button is clickable only after both the animation and the claim are done and
        // no duplicate is waiting for OnConvertButton.
        trophyRender.GetComponent<Button>().interactable = animationDone && claimDone && !forceButton;
    }
    //升级 看过广告 or 看过钥匙没有用完
    public void OnUpgradeChest()
    {
        // With keys left, or infinite keys, the chest is marked upgraded and claimed; otherwise a
        // popup offers to go to the key shop.
        EconomyHelper.IntervalHelper keys = EconomyHelper.GetChestBoost();
        if (keys.getValue() > 0 || keys.infiniteValue)
        {
            chestHelper.Chest.isUpgraded = true;

            int currentKeys = keys.getValue();
            if (keys.infiniteValue)
            {
                KeyNumText.text = "<sprite=0>";
            }
            else
            {
                // The counter shows one key fewer than the current value; this line changes only
                // the text.
                KeyNumText.text = (currentKeys - 1).ToString() + "/" + keys.maxValue;
            }

            ClaimChest();
        }
        else
        {
            // Declining the popup does nothing, so the screen stays open with its buttons.
            PopupController.Instance.ConfirmationPopup(ScriptLocalization.Get("OUT_OF_KEYS"), ScriptLocalization.Get("GO_SHOP_KEYS"), (bool shopOk) =>
            {
                if (shopOk)
                {
                    foreach (var display in displayRoots)
                    {
                        display.gameObject.SetActive(false);
                    }

                    currentItem = 0;
                    // Reports false to the caller, then switches the shop to its keys tab before
                    // opening the shop menu.
                    callback(false);
                    Debug.Log("can open keys now");
                    ShopTabController.openState = ShopState.KEYS;
                    MenuStateController.Instance.OpenMenu(MenuState.SHOP);
                }
            }, true);
        }
    }

    //看完开箱子视频
    public void OnVideoCompleted()
    {
        // Upgraded together with isVideoUpgrade makes ShowChestItem show the x2 badge on each slot
        // for non-bonus chests.
        chestHelper.Chest.isUpgraded = true;
        //限制一下云钻打开视频的视觉效果
        chestHelper.Chest.isVideoUpgrade = true;
        ClaimChest();
    }
    //领取
    public void OnNormalOpen()
    {
        // Claims the chest with its current upgrade state unchanged.
        ClaimChest();
    }
    //领取后看完双倍的视频
    public void OnNormalVedioCompleted()
    {
        //限制一下云钻打开视频的视觉效果
        chestHelper.Chest.isVideoUpgrade = true;
        // This sets the doubling flag but not isUpgraded, so amounts are doubled while the x2
        // badge appears only if the chest was already upgraded.
        _bIsPlayVideoX2 = true;
        ClaimChest();
    }

    //领取
    public void OnBounsOpen()
    {
        // Claims the bonus chest without the video flags.
        ClaimChest();
    }

    //看完开奖励视频
    public void OnBounsVedioCompleted()
    {
        // For bonus chests these flags do not bring the x2 badge, because ShowChestItem skips it
        // when the source is "bonus".
        chestHelper.Chest.isUpgraded = true;
        chestHelper.Chest.isVideoUpgrade = true;
        ClaimChest();
    }

    public void OnExitButton()
    {
        // Closes the screen through the same fade-out that finishes the reveal.
        AnimateOut();
    }
    
    public void OnCancelChest()
    {
        // Explicitly clears the upgrade before claiming.
        chestHelper.Chest.isUpgraded = false;
        ClaimChest();
    }

    public void OnSkipUpgrade()
    { 
        // Claims without changing any flag.
        ClaimChest();
    }

    public void OnConvertButton()
    {
        // Clearing forceButton lets Update enable the chest button again once the other flags
        // allow it.
        forceButton = false;

        foreach (var item in duplicateRoots)
        {
            item.SetActive(false);
        }
    }

    /// <summary>
    /// Starts the claim. The trophy moves to (-250, 60) over 1.1 s while the helper's server claim
    /// runs, and the item reveal starts only when both have finished.
    /// </summary>
    public void ClaimChest()
    {
        // The loading indicator stays on until the server claim completes, so it doubles as a
        // guard against a second claim.
        if (loadingIndicator.activeSelf == true)
        {
            Debug.Log("ClaimChest is opening !!!!");
            return;
        }
        Debug.Log("ClaimChest");

        if(chestHelper.Chest.chestSource == ChestHelper.CareerSack)
        {
            chestController.ShowChest(ChestType.SACK);
        }else if(chestHelper.Chest.chestSource == "bonus")
        {
            chestController.ShowChest(ChestType.BONUS);
        }else
        {
            chestController.ShowChest(chestHelper.Chest.type);
        }

        // The indicator is turned off by the claim callback and by OnEnable.
        loadingIndicator.SetActive(true);

        claimDone = false;
        Debug.Log("Chests before claim: " + EconomyHelper.LatestResponse.GetArray("chests").ToString());

        NormalButtonRoot.SetActive(false);
        UpgradeButtonRoot.SetActive(false);
        BounsButtonRoot.SetActive(false);

        // claimDone is set true right away, without waiting for the server; the server result is
        // tracked separately through serverDataDone.
        claimDone = true;
        Debug.Log("Chest claim done");

        lockIcon.SetActive(false);
        countRoot.SetActive(true);
        countText.text = chestHelper.Chest.chestItems.Count.ToString();

        Debug.Log("Chests after done: " + EconomyHelper.LatestResponse.GetArray("chests").ToString());

        //action animation
        animationDone = false;
        // Both flags are cleared before the move and the claim start, so the poll cannot see a
        // stale true from the intro.
        serverDataDone = false;

        actionHandler.MoveTo(trophyRender, new Vector3(-250, 60, 0), 1.1f, EasingType.SINE_OUT).Func(gameObject, go2 =>
        {
            animationDone = true;
        });

        // The completion callback marks the server data ready and removes the loading indicator.
        chestHelper.ClaimChest(() =>
        {
            serverDataDone = true;
            loadingIndicator.SetActive(false);
        });

        StopCoroutine(WaitTimeClaimChest());
        // Starts the 0.05 s poll for both flags.
        StartCoroutine(WaitTimeClaimChest());
    }

    IEnumerator WaitTimeClaimChest()
    {
        // Checks every 0.05 s and starts a fresh copy of itself until both flags are true, then
        // starts the reveal once.
        yield return new WaitForSeconds(0.05f);

        if (animationDone && serverDataDone)
        {
            StartCoroutine(ShowChestItem());
        }
        else
        {
            StartCoroutine(WaitTimeClaimChest());
        }
    }

    /// <summary>
    /// Hides every display slot and its x2 badge so the next group of items starts on empty slots.
    /// </summary>
    private void HideDispalyItems()
    {
        foreach (var item in itemDisplays)
        {
            item.gameObject.SetActive(false);
        }
        foreach (var item in x2Picture)
        {
            item.SetActive(false);
        }
    }

    IEnumerator ShowChestItem()
    {
        //隐藏4个物品显示面板
        HideDispalyItems();

        // Items go into slots in turn through currentItem % itemDisplays.Count. With 4 slots and 6
        // items, items 0–3 fill slots 0–3; then, after a 3 s pause and a clear, items 4 and 5 use
        // slots 0 and 1.
        while (chestHelper.Chest != null && currentItem < chestHelper.Chest.chestItems.Count)
        {
            ChestItem ci = chestHelper.Chest.chestItems[currentItem];

            if (ci != null)
            {
                int displayIndex = currentItem % itemDisplays.Count;

                // A wrap back to slot 0 after the first item means a group is full, so that group
                // stays on screen for 3 s before it is cleared.
                if (currentItem > 0 && displayIndex == 0)
                {
                    yield return new WaitForSeconds(3.0f);
                    //再次隐藏4个物品显示面板
                    HideDispalyItems();
                }

                // Each item waits 0.1 s before its slot is enabled and animated.
                yield return new WaitForSeconds(0.1f);
                itemDisplays[displayIndex].gameObject.SetActive(true);

                ShowItemAnimation(ci, displayIndex);
                currentItem++;

                string source = chestHelper.Chest.chestSource;
                // The badge uses the slot of the item just shown, since displayIndex was worked
                // out before currentItem advanced.
                if (source != "bonus" && chestHelper.Chest.isUpgraded && chestHelper.Chest.isVideoUpgrade)
                {
                    x2Picture[displayIndex].SetActive(true);
                }
            }
            else
            {
                // Null entries are skipped, but they still use up an index.
                currentItem++;
            }
        }

        NormalButtonRoot.SetActive(false);
        UpgradeButtonRoot.SetActive(false);
        BounsButtonRoot.SetActive(false);


        // After the last item only the exit button remains, and it leads to AnimateOut.
        ExitButtonObject.SetActive(true);
    }
    
    /// <summary>
    /// Video buttons that are told which reward source they come from; OpenChest picks the button
    /// and source by chest source.
    /// </summary>
    public VideoButton _ButtonNormal;
    public VideoButton _ButtonBounse;
    public VideoButton _ButtonPaiWei;
    public GameObject _ButtonCareer;
    /// <summary>
    /// Set only by OnNormalVedioCompleted and cleared by OpenChest; while true, gold and diamond
    /// amounts are shown doubled.
    /// </summary>
    private bool _bIsPlayVideoX2;
    public GameObject flowEffect;
    public GameObject paiweiSellButton;
    /// <summary>
    /// x2 badges, one per display slot, shown for chests upgraded through a video.
    /// </summary>
    public List<GameObject> x2Picture = new List<GameObject>();
    /// <summary>
    /// Rest position for every display slot, taken from displayRoots[0] in Awake.
    /// </summary>
    private Vector3 displayRootPosition = Vector3.zero;
}
