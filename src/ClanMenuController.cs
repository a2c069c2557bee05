/*
 * Controls the clan menu's two tabs and clan creation. On enable it shows the creation price,
 * refreshes the player's clan through ClanHelper and reopens the last tab, which is kept in a
 * static field. OnCreateClan checks diamonds, name and tag length, tag characters, the profanity
 * filter and network reachability, in that order. It then syncs account data and, only on success,
 * sends a create request with a random background color and icon.
 */
using System;
using I2.Loc;
using SimpleJson;
using UnityEngine;
using UnityEngine.UI;

public class ClanMenuController : BaseMenuController
{
    public Transform topBar;
    public GameObject myClanContent;
    public GameObject clanBrowseContent;
    public GameObject notInClanContent;
    public InputField clanName;
    public InputField clanTag;

    /// <summary>
    /// Static, so the last selected tab survives the menu being closed and reopened.
    /// </summary>
    private static int previousTab = 0;

    [Serializable]
    public enum ClanTabSelection
    {
        MY_CLAN,
        BROWSE
    }

    private bool inClan;

    public PriceController priceController;

    /// <summary>
    /// Set in Awake; it refers to the most recently awakened instance.
    /// </summary>
    public static ClanMenuController Instance;

    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        // The shown price comes from the newClanDiamonds cloud setting, or 100 if it is unset.
        int price = CloudPlayerPrefs.SharedInstance.GetInt("newClanDiamonds", 100);
        priceController.UpdatePrice(CurrencyManager.CurrencyType.HARD, price);
        ClanHelper.Refresh(HandleResponse);
        OnTabButton(previousTab);
    }

    /// <summary>
    /// Only logs; it does not change this menu's content.
    /// </summary>
    private void HandleResponse(Backend.JsonResponse response)
    {
        Debug.Log("ClanMenuController: refresh own clan");
    }

    public void OnTabButton(int selection)
    {
        // Read on every tab change, so the My Clan tab shows either the clan view or the
        // not-in-clan view.
        inClan = ClanHelper.IsPlayerInClan();

        // All three panels are hidden first, so a selection other than 0 or 1 leaves all of them
        // hidden.
        myClanContent.SetActive(false);
        clanBrowseContent.SetActive(false);
        notInClanContent.SetActive(false);
        if (selection == 0)
        {
            SelectTab(0);
            if (inClan)
            {
                myClanContent.SetActive(true);
            }
            else
            {
                notInClanContent.SetActive(true);
            }
        }
        else if (selection == 1)
        {
            SelectTab(1);
            clanBrowseContent.SetActive(true);
        }

        // Only the My Clan tab refreshes clan data.
        if (selection == (int)ClanTabSelection.MY_CLAN)
        {
            ClanHelper.Refresh(HandleResponse);
        }
    }

    private void SelectTab(int index)
    {
        previousTab = index;
        // Each topBar child is treated as a tab in child order and needs a TextMeshProUGUI and a
        // ButtonHelper. The selected tab turns white and the others grey.
        for (int i = 0; i < topBar.childCount; i++)
        {
            bool selected = index == i;
            ButtonHelper buttonHelper = topBar.GetChild(i).GetComponent<ButtonHelper>();
            topBar.GetChild(i).GetComponent<TMPro.TextMeshProUGUI>().color = selected ? new Color(1, 1, 1) : new Color(0.5f, 0.5f, 0.5f);
            buttonHelper.UpdateColors();
        }
    }

    public void OnCreateClan()
    {

        int currentDiamond = MyExtensions.GetInt(EconomyHelper.LatestResponse, "diamonds");
        // Compares against the cloud price, treating a missing setting as 0.
        if (currentDiamond < (int)CloudPlayerPrefs.SharedInstance.GetInt("newClanDiamonds", 0))
        {
            PopupController.Instance.ShowPlainText(ScriptLocalization.Get("ERROR"), ScriptLocalization.Get("NOT_ENOUGH_DIAMONDS"));
            return;
        }

        // The name needs at least 4 characters and the tag at least 2. For example, tag "A" is
        // rejected.
        if (clanName.text.Length < 4)
        {
            PopupController.Instance.ShowPlainText(ScriptLocalization.Get("ERROR"), ScriptLocalization.Get("CLAN_NAME_SHORT"));
            return;
        }
        if (clanTag.text.Length < 2)
        {
            PopupController.Instance.ShowPlainText(ScriptLocalization.Get("ERROR"), ScriptLocalization.Get("CLAN_NAME_SHORT1"));
            return;
        }

        // Rejects the tag when Contains reports any of the bracket or parenthesis strings in it.
        if (clanTag.text.Contains(new string[] { "[", "]", "(", ")" }))
        {
            PopupController.Instance.ShowPlainText(ScriptLocalization.Get("ERROR"), ScriptLocalization.Get("CLAN_TAG_REQUIREMENTS_1"));
            return;
        }

        if (!ProfanityFilter.Instance.IsAcceptable(clanName.text) || !ProfanityFilter.Instance.IsAcceptable(clanTag.text))
        {
            PopupController.Instance.ShowPlainText(ScriptLocalization.Get("ERROR"), ScriptLocalization.Get("CLAN_TAG_REQUIREMENTS_2"));
            return;
        }
        // Stops early when the device reports no network, before any sync is attempted.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("devlog : 没有网络");
            PopupController.Instance.ShowPlainText(ScriptLocalization.Get("LOGIN_FAILED"),ScriptLocalization.Get("LOGIN_FAILED_CONTENT"));
            return;
        }
        
        // Account data is synced first. The clan is created only when the sync reports true, and a
        // failed sync shows nothing.
        Backend.Instance.SyncAccountData(result => {
            if (result == true)
            {
                Debug.Log("devlog : 创建车队前同步数据");
                // Now since things are fine let's create clan
                Color bg = MenuStateController.Instance.clanBGColors[UnityEngine.Random.Range(0, MenuStateController.Instance.clanBGColors.Count)];
                int iconID = UnityEngine.Random.Range(0, MenuStateController.Instance.clanIcons.Count);
                SimpleJson.JsonObject profileJson = new SimpleJson.JsonObject() {
                    { "color", ChatItem.ColorToHex(bg) },
                    { "iconID", iconID },
                };
        
                // On success it shows a confirmation, switches to the My Clan tab (which also
                // refreshes) and reports the diamond cost as an economy event.
                ClanHelper.Create(clanName.text, clanTag.text, profileJson, BackendHelper.Create(BackendHelper.PopupSettings.LOADING, (SimpleJson.JsonObject json) =>
                {
                    string content = string.Format(ScriptLocalization.Get("CLAN_CREATED_SUCCESFULLY"), Utils.UsernameWithClanTag(clanName.text, clanTag.text));
                    PopupController.Instance.ShowPlainText(ScriptLocalization.Get("CREATE_A_CLAN"), content);
                    OnTabButton(0);
                    Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.Economy
                        , InfocEconomy.GetEconomyInfocDatas(
                            2
                            , CloudPlayerPrefs.SharedInstance.GetInt("newClanDiamonds", 0)
                            , string.Empty
                            , 0
                            , string.Empty
                            , 0x69));
        
                }, "CREATING_CLAN", "WAITING_FOR_SERVER", (SimpleJson.JsonObject errorJson) =>
                {
                    // A duplicate-entry error from the server is shown as "name not available";
                    // any other error gets a generic message.
                    if (MyExtensions.GetString(errorJson, "message") == "ER_DUP_ENTRY")
                    {
                        PopupController.Instance.ShowPlainText(ScriptLocalization.Get("NAME_NOT_AVAILABLE"), ScriptLocalization.Get("CLAN_REQUIREMENTS"));
                    }
                    else
                    {
                        PopupController.Instance.ShowPlainText(ScriptLocalization.Get("ERROR"), ScriptLocalization.Get("ERROR_GENERIC"));
                    }
                }));
            }else
            {
                // 数据同步未成功
            }
        });

    }

    /// <summary>
    /// Back returns to the main menu.
    /// </summary>
    public override void OnBackButton()
    {
        MenuStateController.Instance.OpenMenu(MenuState.MAINMENU);
    }
}
