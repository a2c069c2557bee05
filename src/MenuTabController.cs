/*
 * Drives the main menu tab bar: each tab button maps to a MenuState, and a click opens that menu
 * through MenuStateController only when it may open. It also shows or hides the shop tips button
 * and the friend NEW badge. OnEnable decides the badge and subscribes to RedDotManager updates;
 * OnDisable unsubscribes, and the update handler can only hide the badge, never show it. Until the
 * base class sets init, LateUpdate keeps the current tab index matched to the active menu state.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuTabController : TabController
{
    public Button shopTipsButton = null;
    public GameObject friendNew;

    // 好友标记NEW状态
    private bool _isFriendNewShow = false;
    /// <summary>
    /// Red dot config with id 1. It is fetched only when the NEW badge would show, so while it is
    /// null the update handler ignores every event.
    /// </summary>
    private RedDotConfig _friendRedDotConfig;

    private void Awake()
    {
        if (null != shopTipsButton)
        {
            shopTipsButton.onClick.AddListener(OnClickShopTips);
        }
    }

    private void OnDestroy()
    {
        if (null != shopTipsButton)
        {
            shopTipsButton.onClick.RemoveListener(OnClickShopTips);
        }
    }

    // 激活主界面显示好友New图标
    protected override void OnEnable()
    {
        base.OnEnable();

        if (null != shopTipsButton)
        {
            shopTipsButton.gameObject.SetActive(SingletonMono<ActivityManager>.Instance.IsSpecialOfferTips());
        }

        // The badge shows only when the friend menu notice is pending and that red dot is not
        // already displayed.
        _isFriendNewShow = Singleton<MenuOpenNoticeManager>.Instance.IsShowMenuOpenNotice(MenuState.FRIEND);
        if (_isFriendNewShow)
        {
            _friendRedDotConfig = Singleton<RedDotManager>.Instance.GetRedDotConfigById(1);
            if (_friendRedDotConfig != null && _friendRedDotConfig.GetRedDotDisplayStatus())
            {
                _isFriendNewShow = false;
            }
        }
        friendNew.SetActive(_isFriendNewShow);

        // Each enable adds one subscription, and the removal in OnDisable keeps them from
        // stacking.
        RedDotManager.OnUpdateRedDotKey += OnUptateRedDotKey;
    }

    private void OnDisable()
    {
        RedDotManager.OnUpdateRedDotKey -= OnUptateRedDotKey;
    }

    /// <summary>
    /// Ignores both arguments and re-reads the cached config's status on every red dot update.
    /// </summary>
    void OnUptateRedDotKey(RedDotKey Key, bool displayStatus)
    {
        if (_friendRedDotConfig == null) return;
        if (!_isFriendNewShow) return;
        if (_friendRedDotConfig.GetRedDotDisplayStatus())
        {
            _isFriendNewShow = false;
        }
        friendNew.SetActive(_isFriendNewShow);
    }

    protected override void LateUpdate()
    {
        if (!init)
        {
            // Before init, the selected tab follows whatever menu is open.
            currentTabIndex = GetButtonIndex(MenuStateController.Instance.GetMenuState());
        }
        base.LateUpdate();
    }

    public int GetButtonIndex(MenuState state)
    {
        if (tabButtons != null)
        {
            for (int i = 0, max = tabButtons.Length; i < max; i++)
            {
                if (tabButtons[i].menuState == state)
                {
                    return i;
                }
            }
        }
        // No buttons or no matching state falls back to index 0.
        return 0;
    }

    public MenuState GetButtonMenuState(int index)
    {
        if (tabButtons != null)
        {
            // For example, index 7 with five buttons becomes 4, and -2 becomes 0.
            index = Mathf.Clamp(index, 0, tabButtons.Length - 1);
            return tabButtons[index].menuState;
        }
        return MenuState.MAINMENU;
    }

    public void SelectTabButtonMenu(MenuState state)
    {
        int index = GetButtonIndex(state);
        SelectTabButton(index);
    }

    public override void OnTabButton(RectTransform button, int index)
    {
        MenuState state = GetButtonMenuState(index);
        if (MenuStateController.Instance.CanOpen(state))
        {
            Debug.Log("open menu state: " + state);
            // The static openState is set before OpenMenu, choosing the special offer page when
            // that offer shows and recommended otherwise.
            if (state == MenuState.SHOP)
            {
                bool isSpecialOfferShow = SingletonMono<ActivityManager>.Instance.IsSpecialOfferShow();

                if (isSpecialOfferShow)
                {
                    ShopTabController.openState = ShopState.SPECIALOFFER;
                }
                else
                {
                    ShopTabController.openState = ShopState.RECOMMENDED;
                }
                Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_MainShop, adsVedioEntranceAction.EntranceAction_Click);
            }
            // The selection changes only after CanOpen passes, so a blocked tab leaves the
            // highlight where it was.
            SetSelection(button);
            MenuStateController.Instance.OpenMenu(state);
        }
    }

    private void OnClickShopTips()
    {
        // Flips the button's visibility, so a click while visible hides it.
        shopTipsButton.gameObject.SetActive(!shopTipsButton.gameObject.activeInHierarchy);
    }
}
