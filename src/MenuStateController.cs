/*
 * Drives navigation between the menu screens through a tree of LinkedMenuItem nodes. The tree is
 * built once into static fields, and the static MenuRoot points at the node of the screen now
 * shown, so its prev chain works as the back history and survives scene loads. Start maps each
 * MenuState to its GameObject. OpenMenu finds the target node among the current node's children,
 * then among its ancestors, or else makes a loose node, and then swaps screens: the outgoing menu
 * animates out, then bars, tabs, garage render and the new menu are shown while isOpening blocks
 * further swaps. Update acts on the static flags Initialize and initMainMenu, so OnInitialize and
 * OpenMainMenu run on a frame after a flag is raised.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using VallaNex;
using Action = System.Action;
using I2.Loc;
using TMPro;
using UnityEngine.UI;

public class MenuStateController : MonoBehaviour
{
    /// <summary>
    /// Message shown once when the menu initializes; OnInitialize picks localized texts per value
    /// and then resets popupType to NONE.
    /// </summary>
    public enum MenuPopup
    {
        NONE = 0,
        DISCONNECT = 1,
        RANK_PENALTY = 2,
        ERROR = 3,
        ACTIVEEXIT = 4,
        CHECKCHEAT = 5,
    }

    /// <summary>
    /// Backing flag for BackButtonPressed; being static, a press is seen by whichever reader asks
    /// first.
    /// </summary>
    private static bool _backButtonPressed   = false;
    /// <summary>
    /// Static so it can be set before the menu scene loads; NONE means no popup is pending.
    /// </summary>
    public  static MenuPopup popupType = MenuPopup.NONE;

    /// <summary>
    /// Set in Awake; static helpers such as QueueMenu reach the controller through it.
    /// </summary>
    public static MenuStateController Instance = null;

    /// <summary>
    /// Raised at the start of every OpenMenu request for CUSTOMRACE_LOBBY, before CanOpen is
    /// checked, so it fires even when the request is then refused.
    /// </summary>
    public static event Action OnCustomRaceBegin;

    public GameObject mainMenu;
    public GameObject singleMenu;
    public GameObject multiMenu;
    public GameObject garage;
    public GameObject upgrade;
    public GameObject paint;
    public GameObject decorate;
    public GameObject options;
    public GameObject timeTrial;
    public GameObject singleRace;
    public GameObject singleRaceOptions;
    public GameObject careerMenu;
    public GameObject careerPage;
    public GameObject profile;
    public GameObject topPlayers;
    public GameObject leaderboards;
    public GameObject trackSelect;
    public GameObject joinCreate;
    public GameObject createRoom;
    public GameObject shop;
    public GameObject loading;
    public GameObject dailyChallenge;
    public GameObject matchmaking;
    public GameObject customRaceLobby;
    public GameObject leagueView;
    public GameObject chestUpgradeView;
    public GameObject messageView;
    public GameObject clanMenu;
    public GameObject clanProfileMenu;
    public GameObject clanRequests;
    public GameObject accountSelect;
    public GameObject rewards;
    public GameObject carUnlock;
    public GameObject carBuild;
    public GameObject signIn;
    public GameObject empty; // dummy menu for correct scene transitions
    public GameObject friend;
    public GameObject ad;

    public List<Sprite> clanIcons = new List<Sprite>();
    public List<Color> clanBGColors = new List<Color>();
    public ActionHandler actionHandler;
    /// <summary>
    /// Separate ActionHandler component for bar tweens; OpenTopBar also reads its pending count to
    /// tell whether a bar tween is still running.
    /// </summary>
    private ActionHandler topBarActions;

    public GameObject topBar;
    public GameObject topBarWindow;
    public GameObject bottomBar;

    public GameObject BG;

    public MenuTabController tabController;

    public GameObject garageRender;

    public Image menuFade;

    public Camera uiCamera; 

    public RaceRewardsController rewardsController;

    /// <summary>
    /// States opened as full windows: for these OpenMenu calls CloseTopBar, for all others
    /// OpenTopBar. Only key membership is read in this file, not the bool values.
    /// </summary>
    public static Dictionary<MenuState, bool> separateWindows = new Dictionary<MenuState, bool>();
    /// <summary>
    /// Holds the node of the menu shown now, not the tree's root; its prev chain is the back
    /// history. Static, so OnInitialize can restore the last menu after a scene load.
    /// </summary>
    public static LinkedMenuItem MenuRoot;

    /// <summary>
    /// Filled in Start; every state passed to OpenMenu, CloseCurrent or isOpen must be a key here
    /// or the lookup throws KeyNotFoundException.
    /// </summary>
    private Dictionary<MenuState, GameObject> menus = new Dictionary<MenuState, GameObject>();
    public static Dictionary<MenuState, bool> rootTabs = new Dictionary<MenuState, bool>();
    /// <summary>
    /// States that show the 3D garage car instead of BG; UpdateGarageRender and IsGarage test only
    /// membership.
    /// </summary>
    public static Dictionary<MenuState, bool> garageMenus = new Dictionary<MenuState, bool>();

    /// <summary>
    /// True from the start of a swap until the incoming AnimateIn callback or Update's timeout;
    /// while true the swap methods refuse new requests.
    /// </summary>
    private bool isOpening;
    /// <summary>
    /// Seconds since the last swap began; once it passes 0.5 Update clears isOpening, so a lost
    /// animation callback cannot block navigation for good.
    /// </summary>
    private float purkkaTimer;

    /// <summary>
    /// Tree node: prev is the node it was reached from, nodes are its next screens. One state may
    /// sit under several parents (GARAGE hangs under the root, CAREER_PAGE, TIME_TRIAL, SINGLE_RACE
    /// and MULTI), so each path keeps its own way back.
    /// </summary>
    public class LinkedMenuItem
    {
        public LinkedMenuItem prev;
        public MenuState state;
        public List<LinkedMenuItem> nodes = new List<LinkedMenuItem>();

        public LinkedMenuItem(LinkedMenuItem prev, MenuState state)
        {
            this.prev = prev;
            this.state = state;
        }

        /// <summary>
        /// Creates a child pointing back here, appends it and returns the child so branches can be
        /// chained, e.g. AddNode(CUSTOMRACE_LOBBY).AddNode(CREATE_ROOM).
        /// </summary>
        public LinkedMenuItem AddNode(MenuState state)
        {
            LinkedMenuItem node = new LinkedMenuItem(this, state);
            nodes.Add(node);

            return node;
        }
    }


    /// <summary>
    /// Raised to have Update run OnInitialize; Update clears it only after OnInitialize returns, so
    /// an exception leaves it set and the call repeats next frame.
    /// </summary>
    public static bool Initialize = false;
    /// <summary>
    /// Static guard so InitMenu builds the tree once per process; Awake after a later scene load
    /// keeps MenuRoot where it was.
    /// </summary>
    public static bool init = false;
    /// <summary>
    /// While true, Update calls OpenMainMenu every frame; OpenMainMenu clears it.
    /// </summary>
    public static bool initMainMenu = false;

    /// <summary>
    /// Replaces the current node with a MAINMENU node that has no prev and no children. InitMenu
    /// calls it before adding branches; a later call detaches the built tree, so later OpenMenu
    /// requests fall back to loose nodes chained from it.
    /// </summary>
    public static void ResetMenu()
    {
        MenuRoot = new LinkedMenuItem(null, MenuState.MAINMENU);
    }

    /// <summary>
    /// Starts with UI camera, BG and main menu hidden; OnInitialize or OpenMainMenu turns them on.
    /// BundleManager.OnFinished is static, so OnDestroy unsubscribes to keep it from calling a
    /// destroyed controller.
    /// </summary>
    void Awake()
    {
        Instance = this;
        BG.SetActive(false);

        uiCamera.enabled = false;
        mainMenu.SetActive(false);

        InitMenu();

        topBarActions = gameObject.AddComponent<ActionHandler>();

        BundleManager.OnFinished += OnBundleFinished;
    }

    void OnDestroy()
    {
        BundleManager.OnFinished -= OnBundleFinished;
    }

    /// <summary>
    /// separateWindows is cleared first but garageMenus and rootTabs are not, so a second run would
    /// throw on duplicate keys; the init flag keeps it to one run.
    /// </summary>
    void InitMenu()
    {
        if (init)
            return;

        init = true;

        separateWindows.Clear();
        separateWindows.Add(MenuState.CLAN_PROFILE_MENU, false);
        separateWindows.Add(MenuState.PROFILE, false);
        separateWindows.Add(MenuState.TIME_TRIAL, false);
        separateWindows.Add(MenuState.SINGLE_RACE, false);
        separateWindows.Add(MenuState.LEADERBOARDS, false);
        separateWindows.Add(MenuState.SHOP, true);
        separateWindows.Add(MenuState.GARAGE, true);
        separateWindows.Add(MenuState.MATCHMAKING, false);
        separateWindows.Add(MenuState.TRACK_SELECT, false);
        separateWindows.Add(MenuState.DAILY_CHALLENGE, false);
        separateWindows.Add(MenuState.UPGRADE, true);
        separateWindows.Add(MenuState.PAINT, true);
        separateWindows.Add(MenuState.DECORATE, true);
        separateWindows.Add(MenuState.SINGLE_RACE_OPTIONS, false);
        separateWindows.Add(MenuState.TOP_PLAYERS, false);
        separateWindows.Add(MenuState.MESSAGES, false);
        separateWindows.Add(MenuState.LEAGUES, false);
        separateWindows.Add(MenuState.CUSTOMRACE_LOBBY, false);
        separateWindows.Add(MenuState.CREATE_ROOM, false);
        separateWindows.Add(MenuState.JOIN_CREATE, false);
        separateWindows.Add(MenuState.CAREER, false);
        separateWindows.Add(MenuState.CAREER_PAGE, false);
        separateWindows.Add(MenuState.EMPTY, false);
        separateWindows.Add(MenuState.REWARDS, false);
        separateWindows.Add(MenuState.REQUEST_MENU, false);
        separateWindows.Add(MenuState.ACCOUNT_SELECT, false);
        separateWindows.Add(MenuState.CAR_UNLOCK, false);
        separateWindows.Add(MenuState.CAR_BUILD, false);
        separateWindows.Add(MenuState.FRIEND, false);
        separateWindows.Add(MenuState.OPTIONS, false);
        separateWindows.Add(MenuState.AD, false);

        garageMenus.Add(MenuState.GARAGE, false);
        garageMenus.Add(MenuState.UPGRADE, false);
        garageMenus.Add(MenuState.PAINT, false);
        garageMenus.Add(MenuState.DECORATE, false);
        garageMenus.Add(MenuState.CAR_UNLOCK, false);
        garageMenus.Add(MenuState.CAR_BUILD, false);

        rootTabs.Add(MenuState.MAINMENU, false);
        rootTabs.Add(MenuState.SINGLE, false);
        rootTabs.Add(MenuState.MULTI, false);
        rootTabs.Add(MenuState.CLAN_MENU, false);
        rootTabs.Add(MenuState.OPTIONS, false);

        ResetMenu();

        var single = MenuRoot.AddNode(MenuState.SINGLE);
        multiPlayerLinked = MenuRoot.AddNode(MenuState.MULTI);
        var garage = MenuRoot.AddNode(MenuState.GARAGE);
        // careerLinked is the root's CAREER node, used by OnInitialize and OpenCup; back from it
        // leads to MAINMENU, unlike the CAREER child of SINGLE, whose back leads to SINGLE.
        careerLinked = MenuRoot.AddNode(MenuState.CAREER);

        single.AddNode(MenuState.CAREER);
        var careerPage = careerLinked.AddNode(MenuState.CAREER_PAGE);
        careerPage.AddNode(MenuState.GARAGE);

        var upgrade = garage.AddNode(MenuState.UPGRADE);
        var paint = garage.AddNode(MenuState.PAINT);

        // EMPTY and REWARDS hang under UPGRADE, PAINT and the root, so ReturnToPrevious can read
        // their prev to find the screen to return to.
        upgrade.AddNode(MenuState.EMPTY);
        paint.AddNode(MenuState.EMPTY);
        MenuRoot.AddNode(MenuState.EMPTY);

        upgrade.AddNode(MenuState.REWARDS);
        paint.AddNode(MenuState.REWARDS);
        MenuRoot.AddNode(MenuState.REWARDS);

        var options = MenuRoot.AddNode(MenuState.OPTIONS);

        var timeTrial = single.AddNode(MenuState.TIME_TRIAL);
        timeTrial.AddNode(MenuState.TRACK_SELECT);
        // Chained calls put LEADERBOARDS under TIME_TRIAL and TRACK_SELECT under LEADERBOARDS.
        timeTrial.AddNode(MenuState.LEADERBOARDS).AddNode(MenuState.TRACK_SELECT);
        timeTrial.AddNode(MenuState.GARAGE);

        var singleRace = single.AddNode(MenuState.SINGLE_RACE);
        singleRace.AddNode(MenuState.TRACK_SELECT);
        singleRace.AddNode(MenuState.RACE_SETTINGS);
        singleRace.AddNode(MenuState.GARAGE);
        singleRace.AddNode(MenuState.SINGLE_RACE_OPTIONS);

        var profile = multiPlayerLinked.AddNode(MenuState.PROFILE);

        profile.AddNode(MenuState.ACCOUNT_SELECT);

        multiPlayerLinked.AddNode(MenuState.GARAGE);
        multiPlayerLinked.AddNode(MenuState.TOP_PLAYERS);
        multiPlayerLinked.AddNode(MenuState.LEAGUES);
        multiPlayerLinked.AddNode(MenuState.CHEST_UPGRADES);
        var clan = multiPlayerLinked.AddNode(MenuState.CLAN_MENU);
        clan.AddNode(MenuState.CLAN_PROFILE_MENU);
        clan.AddNode(MenuState.REQUEST_MENU);

        var multiplayerRoom = multiPlayerLinked.AddNode(MenuState.JOIN_CREATE);
        var createRoom = multiplayerRoom.AddNode(MenuState.CREATE_ROOM);
        createRoom.AddNode(MenuState.TRACK_SELECT);
        createRoom.AddNode(MenuState.CUSTOMRACE_LOBBY).AddNode(MenuState.CREATE_ROOM).AddNode(MenuState.TRACK_SELECT);

        // A second lobby branch directly under JOIN_CREATE, besides the one under CREATE_ROOM;
        // both lead on to CREATE_ROOM and TRACK_SELECT.
        multiplayerRoom.AddNode(MenuState.CUSTOMRACE_LOBBY).AddNode(MenuState.CREATE_ROOM).AddNode(MenuState.TRACK_SELECT);
        multiPlayerLinked.AddNode(MenuState.MATCHMAKING);

        MenuRoot.AddNode(MenuState.DAILY_CHALLENGE);
    }

    /// <summary>
    /// Starts menu music when bundles finish after Start; Start covers the case where they had
    /// already finished.
    /// </summary>
    private void OnBundleFinished()
    {
        MusicManager.Instance.PlayMusic(MusicName.MENU_MUSIC);
    }

    /// <summary>
    /// Fills menus, which has to happen before any swap; OnInitialize runs from Update, after
    /// Start, so it sees the filled map.
    /// </summary>
    void Start()
    {
        if (BundleManager.Instance.IsFinished)
        {
            MusicManager.Instance.PlayMusic(MusicName.MENU_MUSIC);
            MusicManager.Instance.SetAudioListenerInRace(null);
        }

        Debug.Log("MenuRoot: " + MenuRoot.state);
        menus[MenuState.MAINMENU]              = mainMenu;
        menus[MenuState.SINGLE]                = singleMenu;
        menus[MenuState.MULTI]                 = multiMenu;
        menus[MenuState.GARAGE]                = garage;
        menus[MenuState.UPGRADE]               = upgrade;
        menus[MenuState.PAINT]                 = paint;
        menus[MenuState.DECORATE]              = decorate;
        menus[MenuState.OPTIONS]               = options;
        menus[MenuState.TIME_TRIAL]            = timeTrial;
        menus[MenuState.SINGLE_RACE]           = singleRace;
        menus[MenuState.SINGLE_RACE_OPTIONS]   = singleRaceOptions;
        menus[MenuState.PROFILE]               = profile;
        menus[MenuState.TOP_PLAYERS]           = topPlayers;
        menus[MenuState.LEADERBOARDS]          = leaderboards;
        menus[MenuState.TRACK_SELECT]          = trackSelect;
        menus[MenuState.JOIN_CREATE]           = joinCreate;
        menus[MenuState.CREATE_ROOM]           = createRoom;
        menus[MenuState.SHOP]                  = shop;
        menus[MenuState.DAILY_CHALLENGE]       = dailyChallenge;
        menus[MenuState.MATCHMAKING]           = matchmaking;
        menus[MenuState.CUSTOMRACE_LOBBY]      = customRaceLobby;
        menus[MenuState.LEAGUES]               = leagueView;
        menus[MenuState.CHEST_UPGRADES]        = chestUpgradeView;
        menus[MenuState.MESSAGES]              = messageView;
        menus[MenuState.CLAN_MENU]             = clanMenu;
        menus[MenuState.CLAN_PROFILE_MENU]     = clanProfileMenu;
        menus[MenuState.REQUEST_MENU]          = clanRequests;
        menus[MenuState.CAREER]                = careerMenu;
        menus[MenuState.CAREER_PAGE]           = careerPage;
        menus[MenuState.EMPTY]                 = empty;
        menus[MenuState.REWARDS]               = rewards;
        menus[MenuState.ACCOUNT_SELECT]        = accountSelect;
        menus[MenuState.CAR_UNLOCK]            = carUnlock;
        menus[MenuState.CAR_BUILD]             = carBuild;
        menus[MenuState.SIGNIN]                = signIn;
        menus[MenuState.FRIEND]                = friend;
        menus[MenuState.AD]                    = ad;
    }

    /// <summary>
    /// Restores the menu when the scene starts: a non-MAINMENU node gets the UI shown and either
    /// the rewards screen or its own screen back through ReturnToPrevious. Then the scene
    /// transition plays out and any pending popup is shown once.
    /// </summary>
    void OnInitialize()
    {

        Backend.Instance.GetDomainParse();

        CheetahPerformance.SendLoop();

        bool showRewardsWindow = false;

        if (Utils.IsMainMenu())
        {
            // In the main menu scene a positive firstRace pref sends the restore to the root
            // CAREER node instead of the stored one.
            if (CloudPlayerPrefs.Instance.GetInt("firstRace", 0) > 0) 
            {
                MenuRoot = careerLinked;
            }
        }

        // For a MAINMENU node nothing here turns the UI camera on; Update's main menu recovery
        // check opens the main menu then.
        if (MenuRoot.state != MenuState.MAINMENU)
        {
            uiCamera.enabled = true;
            BG.SetActive(true);

            if (CloudPlayerPrefs.Instance.GetInt("raceCompleted", 0) > 0)
            {
                RaceRewardsMenuController.openState = RewardState.Race;
                Instance.OpenMenu(MenuState.REWARDS);
                showRewardsWindow = true;
                // Reset so the rewards screen appears once per completed race.
                CloudPlayerPrefs.Instance.SetInt("raceCompleted", 0);
            }
            else
            {
                ReturnToPrevious();
            }
        }

        SceneTransitionController.Instance.SceneTransitionOut();

        if (popupType != MenuPopup.NONE)
        {
            switch (popupType)
            {
                case MenuPopup.DISCONNECT:
                    PopupController.Instance.ShowPlainText(ScriptLocalization.Get("ERROR"), ScriptLocalization.Get("DISCONNECTED_FROM_SERVER"), null, true);
                    break;
                case MenuPopup.RANK_PENALTY:
                    PopupController.Instance.ShowPlainText(ScriptLocalization.Get("DISCONNECTED_FROM_RACING"), ScriptLocalization.Get("DISCONNECTED_FROM_RACING_INFO"), null, true);
                    break;
                case MenuPopup.ERROR:
                    PopupController.Instance.ShowPlainText(ScriptLocalization.Get("ERROR"), ScriptLocalization.Get("ERROR_GENERIC"), null, true);
                    break;
                case MenuPopup.ACTIVEEXIT:
                    PopupController.Instance.ShowPlainText(ScriptLocalization.Get("EXITROOM_TITLE"), ScriptLocalization.Get("EXITROOM_DESC"), null, true);
                    break;
                case MenuPopup.CHECKCHEAT:
                    // Dismissing this popup clears Backend.YouAreCheat.
                    PopupController.Instance.ShowPlainText(ScriptLocalization.Get("ERROR"), ScriptLocalization.Get("HACK_BANNED_RACE"), (ok) => { Backend.YouAreCheat = false; }, true);
                    break;
            }

            // Cleared so the same popup is not shown again on the next initialization.
            popupType = MenuPopup.NONE;
        }

        if (!showRewardsWindow)
        {
            // A non-main node in the main menu with the camera still off would leave a black
            // screen, so OpenMainMenu is queued for Update.
            if (MenuRoot != null && Utils.IsMainMenu() &&
                MenuRoot.state != MenuState.MAINMENU && uiCamera.enabled == false)
            {
                Debug.LogError("fix black screen");

                initMainMenu = true;
            }
        }
    }

    /// <summary>
    /// Hands onClosed to AnimateOut of the current node's menu; if that menu is not active in the
    /// hierarchy, onClosed runs at once instead. The swap calls this before MenuRoot moves, so it
    /// targets the outgoing menu.
    /// </summary>
    public void CloseCurrent(Action onClosed = null)
    {
        Debug.Log("close current menu: " + MenuRoot.state);
        if (menus[MenuRoot.state].activeInHierarchy)
        {
            menus[MenuRoot.state].GetComponent<BaseMenuController>().AnimateOut(onClosed);
        }
        else if (onClosed != null)
        {
            onClosed();
        }
    }

    /// <summary>
    /// Reopens the right screen for the current node; OnInitialize uses it after a scene load. Some
    /// states map to a fixed menu, EMPTY and REWARDS are placeholders decided by their prev, and
    /// any other node is reopened as is through the private OpenMenu, which skips CanOpen.
    /// </summary>
    public void ReturnToPrevious()
    {
        Debug.Log("ReturnToPrevious menu: " + MenuRoot.state);

        // Nodes reached from UPGRADE, PAINT or DECORATE, such as their EMPTY and REWARDS children,
        // go back one step through PreviousMenu instead.
        if (MenuRoot != null && MenuRoot.prev != null)
        {
            if (MenuRoot.prev.state == MenuState.UPGRADE ||
                MenuRoot.prev.state == MenuState.PAINT ||
                MenuRoot.prev.state == MenuState.DECORATE)
            {
                PreviousMenu();
                return;
            }
        }

        if (MenuRoot.state == MenuState.MATCHMAKING)
        {
            OpenMenu(MenuState.MULTI);
        }
        else if (MenuRoot.state == MenuState.CUSTOMRACE_LOBBY && !MultiplayerHelper.IsInRoom)
        {
            OpenMenu(MenuState.MULTI);
        }
        else if (MenuRoot.state == MenuState.CAREER_PAGE)
        {
            OpenMenu(MenuState.CAREER);
        }
        else if (MenuRoot.state == MenuState.EMPTY ||
                 MenuRoot.state == MenuState.REWARDS)
        {
            Debug.Log("previous menu was empty, finding correct menu to go back to");
            if (MenuRoot.prev != null)
            {
                MenuState menu = MenuRoot.prev.state;
                Debug.Log("previous:" + menu);
                if (menu == MenuState.MATCHMAKING)
                {
                    OpenMenu(MenuState.MULTI);
                }
                else if (menu == MenuState.CUSTOMRACE_LOBBY && !MultiplayerHelper.IsInRoom)
                {
                    OpenMenu(MenuState.MULTI);
                }
                else if (menu == MenuState.CAREER_PAGE)
                {
                    // needSkipToGarage picks GARAGE over CAREER for a placeholder reached from
                    // CAREER_PAGE.
                    if (CarManager.Instance.needSkipToGarage)
                    {
                        OpenMenu(MenuState.GARAGE);
                    }
                    else
                    {
                        OpenMenu(MenuState.CAREER);
                    }
                }
                else
                {
                    // Steps off the placeholder before reopening, e.g. REWARDS under the root
                    // reopens the MAINMENU node with its own history.
                    MenuRoot = MenuRoot.prev;
                    OpenMenu(MenuRoot);
                }
            }
            else
            {
                Debug.LogError("ReturnToPrevious empty, but previous null");
                OpenMenu(MenuState.MAINMENU);
                return;
            }
        }
        else
        {
            OpenMenu(MenuRoot);
        }
    }

    public void ShowLoading()
    {
        loading.SetActive(true);
    }

    /// <summary>
    /// Unlike ShowLoading, also shows BG and hides the current menu, both bars and the tabs;
    /// HideLoading only hides the loading object again.
    /// </summary>
    public void ForceLoading()
    {
        loading.SetActive(true);
        
        BG.SetActive(true);
        menus[MenuRoot.state].SetActive(false);
        topBar.SetActive(false);
        topBarWindow.SetActive(false);
        tabController.gameObject.SetActive(false);
    }

    public void HideLoading()
    {
        // Unity's bool conversion is false for a destroyed object, so this call also works during
        // teardown.
        if (loading)
            loading.SetActive(false);
    }

    // open main menu
    void OpenMainMenu()
    {
        // Cleared first so one request opens the menu once.
        initMainMenu = false;

        uiCamera.enabled = true;

        // GotoAccountMenu is one-shot: consumed here to open ACCOUNT_SELECT instead of MAINMENU.
        if (AccountHelper.GotoAccountMenu)
        {
            AccountHelper.GotoAccountMenu = false;
            OpenMenu(MenuState.ACCOUNT_SELECT);
        }
        else
        {
            OpenMenu(MenuState.MAINMENU);
        }

        Crasheye.AddExtraData("mainmenu", "ok");
    }

    /// <summary>
    /// Raised for each accepted swap, before bars, tabs and animations change.
    /// </summary>
    public static event Action<MenuState> OnOpenMenu;

    void Update()
    {
        if (Initialize)
        {
            OnInitialize();
            Initialize = false;
        }

        if (initMainMenu)
        {
            OpenMainMenu();
        }

        if (isOpening)
        {
            purkkaTimer += Time.deltaTime;
            if (purkkaTimer > 0.5f)
                SetOpenState(false);
        }


        // ensure menu is opened on mainmenu
        if (AsyncSceneManager.Instance.ItemCount() == 0)
        {
            // No async scene work pending, UI camera off and the main menu scene active means no
            // menu was opened, so OpenMainMenu is queued; checked every frame.
            if (!uiCamera.enabled)
            {
                if (SceneManager.GetActiveScene().name == Singleton.mainmenuScene)
                {
                    Debug.LogError("mainmenu recover");
                    initMainMenu = true;
                }
            }
        }
    }

    public bool IsGarage()
    {
        if (MenuRoot != null && garageMenus.ContainsKey(MenuRoot.state))
            return true;

        return false;
    }

    public bool IsMenu(MenuState menu)
    {
        return GetMenuState() == menu;
    }

    public MenuState GetMenuState()
    {
        // Falls back to MAINMENU while no node exists.
        return MenuRoot != null ? MenuRoot.state : MenuState.MAINMENU;
    }

    /// <summary>
    /// Logs and calls InitMenu when no node exists; InitMenu only builds the tree and sets MenuRoot
    /// on its first run.
    /// </summary>
    public LinkedMenuItem GetMenu()
    {
        if (MenuRoot == null)
        {
            Debug.LogError("MenuRoot is null");

            InitMenu();
        }

        return MenuRoot;
    }

    /// <summary>
    /// Refuses during a swap, or when the target is the current state and its object is active;
    /// e.g. with SHOP shown, OpenMenu(SHOP) is ignored, but an inactive SHOP object is reopened.
    /// </summary>
    public bool CanOpen(MenuState state)
    {
        if (isOpening || (MenuRoot.state == state && isOpen(state)))
            return false;

        return true;
    }

    public bool isOpen(MenuState state)
    {
        return menus[state].activeInHierarchy;
    }

    public void OnBackButtonPressed()
    {
        Debug.Log("back button");
        BackButtonPressed = true;
    }

    /// <summary>
    /// Read-once: the getter returns true a single time after a press and resets the flag, so only
    /// the first reader per press sees it.
    /// </summary>
    public static bool BackButtonPressed
    {
        get
        {
            if (_backButtonPressed)
            {
                _backButtonPressed = false;
                return true;
            }

            return false;
        }

        private set
        {
            _backButtonPressed = value;
        }
    }

    public static LinkedMenuItem multiPlayerLinked { get; private set; }
    public static LinkedMenuItem careerLinked { get; private set; }
    public static LinkedMenuItem accountSelection { get; private set; }

    /// <summary>
    /// In a garage-family state with the bundlepack1 offer available, shows the offer for that
    /// screen and returns true; e.g. PAINT gives OFFER_PAINT, UPGRADE keeps OFFER_UPGRADE. Returns
    /// false in any other state or when no offer may be shown.
    /// </summary>
    public bool ShowOffer()
    {
        MenuState menu = GetMenuState();

        if (menu == MenuState.GARAGE ||
            menu == MenuState.UPGRADE ||
            menu == MenuState.PAINT ||
            menu == MenuState.DECORATE)
        {
            if (MyAdManager.Instance.CanShowOffer("bundlepack1"))
            {
                string ni = "OFFER_UPGRADE";
                if (menu == MenuState.GARAGE) ni = "OFFER_GARAGE";
                else if (menu == MenuState.PAINT) ni = "OFFER_PAINT";
                else if (menu == MenuState.DECORATE) ni = "OFFER_DECORATION";

                MyAdManager.Instance.ShowOffer(ni);

                return true;
            }
        }

        return false;
    }

    public MenuState PreviousMenuState
    {
        get
        {
            // NONE when the current node has no prev, as for the root MAINMENU.
            return GetMenu().prev != null ? GetMenu().prev.state : MenuState.NONE;
        }
    }

    public MenuState CurrentMenuState
    {
        get
        {
            return GetMenu().state;
        }

    }

    /// <summary>
    /// Walks up past CAR_UNLOCK and CAR_BUILD nodes, and past REWARDS when leaving GARAGE, and
    /// opens the node above. Example: current GARAGE, prev REWARDS whose prev is UPGRADE, skips
    /// REWARDS and opens UPGRADE. Going back to MATCHMAKING or from JOIN_CREATE opens MULTI
    /// instead.
    /// </summary>
    public void PreviousMenu()
    {
        if (MenuRoot.prev != null)
        {
            LinkedMenuItem prevItem = MenuRoot;

            //if carunlock object, skip it!
            bool garageSpecial = false;
            if (prevItem.state == MenuState.GARAGE)
                garageSpecial = true;

            while (prevItem.prev != null &&
            (prevItem.prev.state == MenuState.CAR_UNLOCK ||
            prevItem.prev.state == MenuState.CAR_BUILD ||
            (garageSpecial && prevItem.prev.state == MenuState.REWARDS)))
            {
                prevItem = prevItem.prev;
            }

            Debug.Log("Previous: " + prevItem.state + " -> " + prevItem.prev.state);

            if (prevItem.prev.state == MenuState.MATCHMAKING)
            {
                OpenMenu(MenuState.MULTI);
            }
            else if (prevItem.state == MenuState.JOIN_CREATE)
            {
                OpenMenu(MenuState.MULTI);
            }
            else
            {
                OpenMenu(prevItem.prev);
            }
        }
        else
        {
            Debug.Log("try to go to previous menu, but previous menu is null!");
        }
    }

    /// <summary>
    /// Walks from item up the prev chain, item included, and returns the nearest node with the
    /// state or null; opening it drops every later node from the history.
    /// </summary>
    LinkedMenuItem FindPreviousMenu(LinkedMenuItem item, MenuState state)
    {
        while (item != null)
        {
            if (item.state == state)
                return item;

            item = item.prev;
        }

        return null;
    }

    /// <summary>
    /// Returns item when it has the state, else the first direct child of MenuRoot with it, one
    /// level only; OpenMenu passes MenuRoot as item, so both checks concern the current node.
    /// </summary>
    public LinkedMenuItem FindMenu(LinkedMenuItem item, MenuState state)
    {
        if (item == null)
            return null;

        if (item.state == state)
            return item;

        foreach (LinkedMenuItem i in MenuRoot.nodes)
        {
            if (i.state == state)
                return i;
        }

        return null;
    }

    /// <summary>
    /// Resolves the target node in order: current node or one of its children, then an ancestor,
    /// then a new loose node. Example from TIME_TRIAL: TRACK_SELECT is a child; SINGLE is an
    /// ancestor, so history shrinks to SINGLE, MAINMENU; SHOP is neither, so a loose node is made
    /// and back returns to TIME_TRIAL.
    /// </summary>
    public void OpenMenu(MenuState state)
    {
        if (state == MenuState.CUSTOMRACE_LOBBY && OnCustomRaceBegin != null)
        {
            OnCustomRaceBegin();
        }

        if (CanOpen(state))
        {
            Debug.Log("open menu:" + state);

            LinkedMenuItem m = FindMenu(MenuRoot, state);
            if (m == null)
                m = FindPreviousMenu(MenuRoot, state);

            // fallback. just open the menu
            if (m == null)
            {
                Debug.Log("menu fallback: " + state + ", from " + MenuRoot.state);
                // Not added to MenuRoot.nodes, so repeated fallbacks do not grow the tree.
                m = new LinkedMenuItem(MenuRoot, state);
            }

            OpenMenu(m);
        }
    }

    /// <summary>
    /// Used directly for stored nodes, skipping CanOpen and the search. MenuRoot moves only when
    /// the swap starts, and only after the call, so CloseCurrent inside it still closes the
    /// outgoing menu.
    /// </summary>
    private void OpenMenu(LinkedMenuItem menu)
    {
        if (OpenMenu(menus[menu.state], menu.state))
        {
            MenuRoot = menu;

            if (MenuRoot.state == MenuState.MAINMENU)
            {
                //广告积分条：主界面进入钻石界面
                Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_MainDiamond, adsVedioEntranceAction.EntranceAction_Show);
                //广告积分条:主界面进入商店界面
                Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_MainShop, adsVedioEntranceAction.EntranceAction_Show);
            }
        }
    }

    /// <summary>
    /// Garage states show the car render with BG hidden and point GarageCameraController at the
    /// state; all other states hide the render and show BG.
    /// </summary>
    public void UpdateGarageRender(MenuState menuState)
    {
        if (garageMenus.ContainsKey(menuState))
        {
            garage.GetComponent<GarageController>().ForceUpdateCar();
            garageRender.SetActive(true);
            BG.SetActive(false);
            GarageCameraController.Instance.SetTarget(menuState);
        }
        else
        {
            garageRender.SetActive(false);
            BG.SetActive(true);
        }
    }

    /// <summary>
    /// Starts a swap unless one is running and returns whether it did; the screen change itself
    /// completes later, once the outgoing menu has closed.
    /// </summary>
    private bool OpenMenu(GameObject menu, MenuState menuState)
    {
        if (!isOpening)
        {
            if (OnOpenMenu != null) OnOpenMenu(menuState);

            if (separateWindows.ContainsKey(menuState))
            {
                CloseTopBar(menuState);
            }
            else
            {
                OpenTopBar();
            }

            tabController.SelectTabButtonMenu(menuState);

            SetOpenState(true);
            purkkaTimer = 0;

            // Runs after the outgoing menu's AnimateOut, or at once when it was not active.
            CloseCurrent(() =>
            {
                UpdateGarageRender(menuState);

                //some states may not have rewards state
                //close it manually
                if (menuState != MenuState.EMPTY)
                    menus[MenuState.EMPTY].SetActive(false);

                if (menuState != MenuState.REWARDS)
                    menus[MenuState.REWARDS].SetActive(false);

                menu.GetComponent<BaseMenuController>().AnimateIn(() =>
                {
                    SetOpenState(false);

                    // After the incoming animation and another 0.3 s, checks for car unlocks (not
                    // on REWARDS) and shows the bottom bar hint when a MainMenuTutorial is
                    // attached.
                    actionHandler.Delay(0.3f).Func(gameObject, (go) =>
                    {
                        if (menuState != MenuState.REWARDS)
                            CarManager.Instance.CheckForUnlock();

                        MainMenuTutorial hint = Instance.bottomBar.GetComponent<MainMenuTutorial>();
                        if (hint != null)
                            hint.ShowHintObj();
                    });
                });

                // The title is kept on the window bar while it is hidden too (after rewards, build and unlock screens).
                topBarWindow.GetComponentInChildren<TextMeshProUGUI>(true).text = ScriptLocalization.Get(menu.GetComponent<BaseMenuController>().menuTitle).ToUpper();

                menu.SetActive(true);
            });

            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs when the top bar is hidden or bar tweens are still pending, so it can cut into a
    /// closing animation. Bars start offscreen (top at y 100, bottom at -100), slide and fade in
    /// over 0.3 s after delay, while the window title bar slides up, fades out and is disabled.
    /// </summary>
    public void OpenTopBar(float delay = 0.1f)
    {
        if (!topBar.activeInHierarchy || topBarActions.GetCount() > 0)
        {
            Debug.Log("open top bar");

            topBar.SetActive(true);
            bottomBar.SetActive(true);

            topBar.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 100, 0);
            bottomBar.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -100, 0);

            // Clears queued bar tweens first so only this opening sequence runs.
            topBarActions.ClearActions();
            topBarActions.Delay(delay).MoveTo(topBar, Vector3.zero, 0.3f, Easing.EasingType.SINE_OUT);
            topBarActions.Delay(delay).FadeTo(topBar, 0, 1f, 0.3f, Easing.EasingType.SINE_OUT);
            topBarActions.Delay(delay).MoveTo(bottomBar, Vector3.zero, 0.3f, Easing.EasingType.SINE_OUT);
            topBarActions.Delay(delay).FadeTo(bottomBar, 0, 1f, 0.3f, Easing.EasingType.SINE_OUT);
            topBarActions.MoveTo(topBarWindow, new Vector3(0, 100, 0), 0.3f, Easing.EasingType.SINE_IN);
            topBarActions.FadeTo(topBarWindow, 1, 0, 0.3f, Easing.EasingType.SINE_IN).Disable(topBarWindow);
        }
    }

    /// <summary>
    /// Slides top and bottom bars off and disables them, then shows or hides the window title bar
    /// by state. It is not shown for MATCHMAKING, EMPTY, REWARDS, CAR_UNLOCK or CAR_BUILD, which
    /// also hide it when visible; ACCOUNT_SELECT is only on the hide list.
    /// </summary>
    public void CloseTopBar(MenuState state)
    {
        //this happens when re-opening application. just ignore it
        if (gameObject == null)
        {
            return;
        }

        if (topBar != null && topBar.activeInHierarchy && topBarActions != null)
        {
            Debug.Log("close top bar");

            topBarActions.ClearActions();
            topBarActions.MoveTo(topBar, new Vector3(0, 100, 0), 0.3f, Easing.EasingType.SINE_IN);
            topBarActions.FadeTo(topBar, 1, 0, 0.3f, Easing.EasingType.SINE_IN).Disable(topBar);
            topBarActions.MoveTo(bottomBar, new Vector3(0, -100, 0), 0.3f, Easing.EasingType.SINE_IN);
            topBarActions.FadeTo(bottomBar, 1, 0, 0.3f, Easing.EasingType.SINE_IN).Disable(bottomBar);
        }

        if (topBarWindow != null && !topBarWindow.activeInHierarchy &&
            state != MenuState.MATCHMAKING &&
                state != MenuState.EMPTY &&
                state != MenuState.REWARDS &&
                state != MenuState.CAR_UNLOCK &&
                state != MenuState.CAR_BUILD)
        {
            Debug.Log("open top bar window: " + state);

            topBarWindow.SetActive(true);

            topBarWindow.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 100, 0);
            if (topBarActions != null)
            {
                topBarActions.MoveTo(topBarWindow, Vector3.zero, 0.3f, Easing.EasingType.SINE_OUT);
                topBarActions.FadeTo(topBarWindow, 0, 1f, 0.3f, Easing.EasingType.SINE_OUT);
            }
        }

        if (topBarWindow != null && topBarWindow.activeInHierarchy)
        {
            if (         state == MenuState.MATCHMAKING ||
                         state == MenuState.EMPTY ||
                         state == MenuState.REWARDS ||
                         state == MenuState.CAR_UNLOCK ||
                         state == MenuState.CAR_BUILD ||
                         state == MenuState.ACCOUNT_SELECT)
            {
                Debug.Log("close in certain cases");

                if (topBarActions != null)
                {
                    topBarActions.MoveTo(topBarWindow, new Vector3(0, 100, 0), 0.3f, Easing.EasingType.SINE_IN);
                    topBarActions.FadeTo(topBarWindow, 1, 0, 0.3f, Easing.EasingType.SINE_IN).Disable(topBarWindow);
                }
            }
        }
    }

    public void EnableBG(bool enable)
    {
        BG.SetActive(enable);
    }

    /// <summary>
    /// Opens the root's CAREER node through the private OpenMenu, skipping CanOpen and the tree
    /// search; back from there leads to MAINMENU.
    /// </summary>
    public void OpenCup()
    {
        OpenMenu(careerLinked);
    }

    /// <summary>
    /// Opens ACCOUNT_SELECT through Instance, only in the main menu scene and only when CanOpen
    /// allows.
    /// </summary>
    public static void QueueMenu(MenuState menu)
    {
        if (Utils.IsMainMenu() && Instance.CanOpen(MenuState.ACCOUNT_SELECT))
            Instance.OpenMenu(MenuState.ACCOUNT_SELECT);
    }

    /// <summary>
    /// Shows the fade image fully transparent and tweens it to opaque black over 0.2 s on
    /// actionHandler.
    /// </summary>
    public void FadeOut()
    {
        float time = 0.2f;

        menuFade.gameObject.SetActive(true);
        menuFade.color = new Color(0, 0, 0, 0);
        actionHandler.FadeTo(menuFade.gameObject, 1, time, Easing.EasingType.SINE_OUT);
    }

    public void FadeIn()
    {    
        // Only when the fade image is active: resets it to opaque black, fades it out over 0.2 s
        // and disables it, so without an earlier FadeOut nothing happens.
        if (menuFade.gameObject.activeInHierarchy)
        {
            float time = 0.2f;

            menuFade.gameObject.SetActive(true);
            menuFade.color = new Color(0, 0, 0, 1);
            actionHandler.FadeTo(menuFade.gameObject, 0, time, 
                Easing.EasingType.SINE_IN).Disable(menuFade.gameObject);
        }
    }

    /// <summary>
    /// The only place isOpening changes, so onOpeningStateChange subscribers see every lock and
    /// unlock, including Update's timeout.
    /// </summary>
    public void SetOpenState(bool open)
    {
        isOpening = open;

        if (onOpeningStateChange != null)
            onOpeningStateChange(isOpening);
    }

    public static event Action<bool> onOpeningStateChange;

    public static event Action<Vector3, ItemType, Action> onGetRewardAni; 

    /// <summary>
    /// Forwards to onGetRewardAni subscribers; with none subscribed, callBack is not invoked here.
    /// </summary>
    public void PlayRewardAni(Vector3 pos, ItemType type, Action callBack = null)
    {
        if (onGetRewardAni != null)
            onGetRewardAni(pos, type, callBack);
    }
}
