// How each scene that the game loads by name is made (the Unity scene files are not in the tree).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
    public static partial class Scenes
    {
        public static readonly string[] BuildOrder = { "init", "splash", "mainmenu" };
        static readonly Assembly GameAssembly = typeof(SplashMenuController).Assembly;

        public static Type GameType(string name)
        {
            return GameAssembly.GetType(name) ?? typeof(GameObject).Assembly.GetType(name);
        }

        /// <summary>
        /// Roots of the scene being built, in creation order; Make clears it first, so AutoWire
        /// never finds a target among objects from an earlier scene, such as the managers under
        /// Singleton, much as the editor cannot reference across scenes.
        /// </summary>
        static readonly List<GameObject> made = new List<GameObject>();

        /// <summary>
        /// Makes the scene's objects inactive, wires what the editor would have set, then activates
        /// them in order, so Awake sees a loaded scene as in Unity.
        /// </summary>
        public static void Make(string scene)
        {
            made.Clear();
            switch (scene)
            {
                case "init": MakeInit(); break;
                case "splash": MakeSplash(); break;
                case "mainmenu": MakeMainMenu(); break;
                default: if (!MakeTrack(scene)) Debug.LogError("The Player does not know how to make scene " + scene); break;
            }
            // Every root is wired before any is activated, and roots are activated in the order
            // Obj made them, so their Awake calls run in that order, which Unity does not promise
            // for objects of one loaded scene.
            foreach (var go in made.ToArray()) AutoWire(go.transform, 0);
            foreach (var go in made.ToArray()) go.SetActive(true);
        }

        /// <summary>
        /// What the editor's references between the game's own components were: each null inspector
        /// field of a game component type points at that component on the same object, else at one
        /// already in the scene, else at a new child named after the field.
        /// </summary>
        static void AutoWire(Transform t, int depth)
        {
            foreach (var c in t.gameObject.GetComponents<Component>())
            {
                if (c == null || c.GetType().Assembly != GameAssembly) continue;
                foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                {
                    Type ft = f.FieldType;
                    // Fields of Unity's own types, such as Button or Text, and of abstract game
                    // types are never filled here; the Make methods set those by hand.
                    if (ft.Assembly != GameAssembly || !typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract) continue;
                    // Public or [SerializeField] fields, as Unity's serializer takes them, but a
                    // public field marked [NonSerialized] or a readonly field is also filled here,
                    // which Unity would leave alone.
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (SetAtRunTime.Contains(c.GetType().Name + "." + f.Name)) continue;
                    if (f.GetValue(c) as Component != null) continue;
                    // Search order: a component of the field's type on the same object, then the
                    // first match, inactive ones included, under the roots in the order they were
                    // made.
                    Component target = t.gameObject.GetComponent(ft) ?? made.SelectMany(g => g.GetComponentsInChildren<Component>(true)).FirstOrDefault(ft.IsInstanceOfType);
                    // New children are made only at depth 0 and 1; at depth 2 a field with nothing
                    // to match stays null, which also stops a type that holds its own type from
                    // nesting without end.
                    if (target == null && depth < 2)
                    {
                        var child = new GameObject(f.Name);
                        child.SetActive(false);
                        child.transform.SetParent(t, false);
                        target = child.AddComponent(ft);
                        AutoWire(child.transform, depth + 1);
                        child.SetActive(true);
                    }
                    if (target != null) f.SetValue(c, target);
                }
            }
            // Children keep their parent's depth; only objects this method makes count one level
            // deeper.
            foreach (Transform child in t.Cast<Transform>().ToArray()) AutoWire(child, depth);
        }

        /// <summary>Fields the game sets while it runs, which the editor left empty.</summary>
        static readonly HashSet<string> SetAtRunTime = new HashSet<string> { "GameManager.PlayerCar" };

        /// <summary>A root object with the named components, added in order.</summary>
        public static GameObject Obj(string name, params string[] types)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            made.Add(go);
            foreach (var t in types)
            {
                Type type = GameType(t);
                // An unknown name is logged and skipped; the object is still made and added to the
                // scene.
                if (type == null) Debug.LogError("Player: no component type " + t);
                else go.AddComponent(type);
            }
            return go;
        }

        static object Field(Component owner, string field)
        {
            // GetField finds public and private instance fields of the owner's type, but not
            // private ones declared in a base class; a name it doesn't find makes GetValue throw
            // NullReferenceException.
            return owner.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        static GameObject ObjectOf(object value)
        {
            return value is GameObject g ? g : ((Component)value).gameObject;
        }

        /// <summary>Adds a component to the object that one of owner's inspector fields points at.</summary>
        public static Component Attach(Component owner, string field, string type)
        {
            return ObjectOf(Field(owner, field)).AddComponent(GameType(type));
        }

        /// <summary>Gives the object in owner's field a child with a component (e.g. a button's label).</summary>
        public static Component AttachChild(Component owner, string field, string child, Type type)
        {
            var go = new GameObject(child);
            go.transform.SetParent(ObjectOf(Field(owner, field)).transform, false);
            return go.AddComponent(type);
        }

        /// <summary>Makes a child with a component of the game's own type and points owner's field at it.</summary>
        public static Component Wire(Component owner, string field, string type)
        {
            var go = new GameObject(field);
            go.transform.SetParent(owner.transform, false);
            var c = go.AddComponent(GameType(type));
            owner.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(owner, c);
            return c;
        }

        /// <summary>Adds a component to the object in owner's field objectField and points owner's field componentField at it.</summary>
        public static Component AttachTo(Component owner, string objectField, string componentField, string type)
        {
            var c = Attach(owner, objectField, type);
            owner.GetType().GetField(componentField, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(owner, c);
            return c;
        }

        public static void OnClick(Component owner, string field, UnityEngine.Events.UnityAction action)
        {
            ((Button)Field(owner, field)).onClick.AddListener(action);
        }

        static void MakeInit()
        {
            // The persistent managers are children of the Singleton object, which is kept across loads.
            var persistent = Obj("Singleton", "Singleton").transform;
            Obj("UnityThreadDispatcher", "UnityThreadDispatcher");
            Obj("AsyncSceneManager", "AsyncSceneManager");
            var transition = Obj("SceneTransition", "VallaNex.ActionHandler", "UnityEngine.Camera", "UnityEngine.Canvas", "VallaNex.SceneTransitionController");
            var popup = Obj("PopupController", "VallaNex.ActionHandler", "UnityEngine.Camera", "UnityEngine.Canvas", "PopupController").GetComponent<PopupController>();
            foreach (var b in new[] { "YesButton", "NoButton", "NoButton2" }) AttachChild(popup, b, "Label", typeof(TMPro.TextMeshProUGUI));
            var roots = new Dictionary<string, string> {
                { "shopRoot", "ShopPopupContent" }, { "inputRoot", "InputPopupHelper" }, { "inputNameRoot", "InputPopupHelper" },
                { "loginRoot", "LoginPopupHelper" }, { "waitServerRoot", "WaitForServerPopup" }, { "paintRoot", "PaintPopupHelper" },
                { "partRoot", "UpgradePopupHelper" }, { "upgradeRoot", "UpgradePopupHelper" }, { "timeTrialRoot", "TimeTrialPopupHelper" },
                { "currencyRoot", "CurrencyPopupHelper" }, { "bundleRoot", "BundlePopupHelper" } };
            foreach (var r in roots) Attach(popup, r.Key, r.Value);
            // The paint popup shows the skin being bought, not the car's selected one.
            ((CarPreviewController)Wire(ObjectOf(Field(popup, "paintRoot")).GetComponent<PaintPopupHelper>(), "carPreview", "CarPreviewController")).ShowSelectedCar = false;
            OnClick(popup, "YesButton", popup.OnYesButton);
            OnClick(popup, "NoButton", popup.OnNoButton);
            OnClick(popup, "NoButton2", popup.OnNoButton);
            popup.DisableContent();
            foreach (var f in new[] { "stripe", "FadeBackground", "InputEater" }) ObjectOf(Field(popup, f)).SetActive(false);
            popup.GetComponent<Canvas>().enabled = false;
            popup.GetComponent<Camera>().enabled = false;
            Obj("BundleManager", "BundleManager");
            var managers = Obj("Managers", "InfocNativeUtil", "LocalDataManager", "SettingsManager", "StartupHelper", "AccountHelper", "LoginCheck",
                "BundleLoadManager", "InappHelper", "InappManager", "CheetahImplementation", "MatchmakingHelper", "SocialManager",
                "NewsHelper", "RegionSelector", "SoundManager", "CarUpgradeManager", "ResultsHelper", "RewardManager", "StatsHelper",
                "ProfanityFilter", "CarManager", "MusicManager", "VersionChangeManager");
            managers.GetComponent<SettingsManager>().settings = Settings();
            // The word list the profanity filter reads (names, clan names, chat).
            managers.GetComponent<ProfanityFilter>().source.Add(Resources.Load<TextAsset>("ProfanityWords"));
            ShopCatalogue(managers.GetComponent<InappHelper>());
            MakeActivityData(managers);
            MakeMultiplayerData(managers);
            managers.transform.SetParent(persistent, false);
            Obj("ChatClient", "VallaNex.ChatClient").transform.SetParent(persistent, false);
            // The share SDK's bridge (EvriRixUtils finds it by name and keeps it across loads).
            Obj("LoginUtil", "EvriRixUtils");
        }

        /// <summary>The settings list the init scene's SettingsManager held: each setting the code names, with its values.</summary>
        static List<SettingsManager.Setting> Settings()
        {
            var list = new List<SettingsManager.Setting>();
            foreach (var d in new[] {
                "resolution=Native", "language=en|en,fr", "sound_volume=1", "music_volume=1", "profilePicture=On|On,Off", "swapButtons=Off|On,Off",
                "minimap=On|On,Off", "gameReadyVibrate=On|On,Off", "textureQuality=High|Low,Medium,High",
                "customRaceLapCount=3|1,2,3,4,5", "customRaceMaxPlayers=6|2,3,4,5,6" })
            {
                string[] nv = d.Split('=');
                string[] dv = nv[1].Split('|');
                var setting = new SettingsManager.Setting { name = nv[0], defaultValue = dv[0] };
                // For example "textureQuality=High|Low,Medium,High" gives name textureQuality,
                // default High and values Low, Medium, High; "sound_volume=1" has no '|', so no
                // values are added.
                if (dv.Length > 1) setting.values.AddRange(dv[1].Split(','));
                list.Add(setting);
            }
            return list;
        }

        static void MakeSplash()
        {
            var splash = Obj("SplashMenu", "SplashMenuController").GetComponent<SplashMenuController>();
            Attach(splash, "logoutRoot", "SplashLogoutHelper");
            MakeSplashLogin(splash);
            // The play and login panels are the splash's content window, which ShowLoading hides.
            var content = ObjectOf(Field(splash, "contentWindow")).transform;
            foreach (var f in new[] { "playButton", "loginRoot", "logoutRoot", "midRoot" }) ObjectOf(Field(splash, f)).transform.SetParent(content, false);
        }

        static readonly string[,] Menus = {
            { "mainMenu", "MainMenuController" }, { "singleMenu", "SingleplayerMenuController" }, { "multiMenu", "MultiplayerMenuController" },
            { "garage", "GarageController" }, { "upgrade", "UpgradeMenuController" }, { "paint", "CarPaintController" },
            { "decorate", "CarDecorateController" }, { "options", "OptionsController" }, { "timeTrial", "SingleRaceMenuController" },
            { "singleRace", "SingleRaceMenuController" }, { "singleRaceOptions", "SingleRaceOptionsController" }, { "careerMenu", "CareerMenuController" },
            { "careerPage", "CareerPageMenuController" }, { "profile", "ProfileMenuController" }, { "topPlayers", "LeagueViewController" },
            { "leaderboards", "LeaderboardController" }, { "trackSelect", "EmptyMenuController" }, { "joinCreate", "RoomMenuController" },
            { "createRoom", "RoomCreateController" }, { "shop", "ShopMenuController" }, { "loading", "EmptyMenuController" },
            { "dailyChallenge", "DailyChallengeMenuController" }, { "matchmaking", "MatchMakingController" }, { "customRaceLobby", "CustomRaceController" },
            { "leagueView", "LeagueViewController" }, { "chestUpgradeView", "ChestUpgradeMenuController" }, { "messageView", "MessageMenuController" },
            { "clanMenu", "ClanMenuController" }, { "clanProfileMenu", "ClanProfileMenuController" }, { "clanRequests", "RequestMenuController" },
            { "accountSelect", "AccountSelectMenu" }, { "rewards", "RaceRewardsMenuController" },
            { "carBuild", "EmptyMenuController" }, { "signIn", "SignInController" }, { "empty", "EmptyMenuController" },
            { "friend", "FriendMenuController" }, { "ad", "ADMenu" } };

        static void MakeMainMenu()
        {
            var tutorial = Obj("MenuTutorial", "MenuTutorialController").GetComponent<MenuTutorialController>();
            tutorial.root.SetActive(false);
            var menus = Obj("MenuState", "VallaNex.ActionHandler", "MenuStateController").GetComponent<MenuStateController>();
            for (int i = 0; i < Menus.GetLength(0); i++)
            {
                var go = ObjectOf(Field(menus, Menus[i, 0]));
                // Each window stays inactive after Make, which only activates roots, so its
                // controller's Awake waits until the game activates it; menuTitle is the field
                // name upper-cased, e.g. singleRace gives SINGLERACE.
                go.SetActive(false);
                ((BaseMenuController)go.AddComponent(GameType(Menus[i, 1]))).menuTitle = Menus[i, 0].ToUpperInvariant();
            }
            // CAR_UNLOCK is the garage's own view (its lock menu shows the car to unlock), not a window of its own.
            UnityEngine.Object.DestroyImmediate(menus.carUnlock);
            menus.carUnlock = menus.garage;
            foreach (var bar in new[] { "topBar", "bottomBar", "topBarWindow" }) ObjectOf(Field(menus, bar)).AddComponent<RectTransform>();
            // The bars are hidden until a menu that shows them opens (OpenTopBar).
            foreach (var bar in new[] { "topBar", "bottomBar" }) ObjectOf(Field(menus, bar)).SetActive(false);
            MakeGarage(menus);
            MakeClans(menus);
            MakeOptions(menus);
            MakeProfile(menus);
            AttachTo(menus, "bottomBar", "tabController", "MenuTabController");
            MakeRaceMenus(menus);
            var hint = Attach(menus, "bottomBar", "MainMenuTutorial");
            ObjectOf(Field(menus, "mainMenu")).GetComponent<MainMenuController>().mainMenuTutorial = (MainMenuTutorial)hint;
            AttachTo(menus, "rewards", "rewardsController", "RaceRewardsController");
            MakeChests(menus);
            MakeMultiplayer(menus);
            MakeRooms(menus);
            Attach(menus, "topBar", "MenuHeaderController");
            AttachChild(menus, "topBarWindow", "Title", typeof(TMPro.TextMeshProUGUI));
            foreach (var type in new[] { CurrencyManager.CurrencyType.SOFT, CurrencyManager.CurrencyType.HARD })
                ((CurrencyHelper)AttachChild(menus, "topBar", type == CurrencyManager.CurrencyType.SOFT ? "Coins" : "Diamonds", typeof(CurrencyHelper))).type = type;
            MakeShop(menus);
            MakeCareer(menus);
            var version = new GameObject("Version");
            version.transform.SetParent(ObjectOf(Field(menus, "mainMenu")).transform, false);
            version.AddComponent<TMPro.TextMeshProUGUI>();
            version.AddComponent<VersionText>();
            var sub = Obj("SubMenuState");
            foreach (var t in new[] { "PopUpTipsController", "SocialNoticeController", "FriendApplicationController", "FunctionOpenController",
                "VersionChangeController", "UIPayActivity", "FootBallWorldCupController" })
            {
                var child = new GameObject(t);
                child.transform.SetParent(sub.transform, false);
                child.SetActive(false);
                var c = child.AddComponent(GameType(t));
                if (t == "SocialNoticeController")
                {
                    Wire(c, "addFriendNotice", "SocialNoticeAddFriend");
                    Wire(c, "friendRequestNotice", "SocialNoticeFriendRequest");
                    Wire(c, "inviteJoinRoomNotice", "SocialNoticeInviteJoinRoom");
                }
            }
            sub.AddComponent(GameType("SubMenuStateController"));
            MakeMessages(menus);
            MakeFriends(menus, sub.transform);
        }

        static T Menu<T>(MenuStateController menus, string field) where T : Component
        {
            return ObjectOf(Field(menus, field)).GetComponent<T>();
        }

        static GameObject Child(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go;
        }

        static Button AddButton(Transform parent, string name, UnityEngine.Events.UnityAction action)
        {
            var button = Child(parent, name).AddComponent<Button>();
            button.onClick.AddListener(action);
            return button;
        }

        static void Under(Component parent, params Component[] children)
        {
            foreach (var c in children) c.transform.SetParent(parent.transform, false);
        }

        /// <summary>The coins and diamonds a window shows where the top bar is hidden.</summary>
        static void Currencies(Transform parent)
        {
            foreach (var type in new[] { CurrencyManager.CurrencyType.SOFT, CurrencyManager.CurrencyType.HARD })
                Child(parent, type == CurrencyManager.CurrencyType.SOFT ? "Coins" : "Diamonds").AddComponent<CurrencyHelper>().type = type;
        }

        /// <summary>A skin or decoration tile prefab: an inactive template the menu instantiates.</summary>
        static void Tile(GameObject template)
        {
            template.SetActive(false);
            var tile = template.AddComponent<SkinItemController>();
            template.AddComponent<ButtonHelper>();
            Wire(tile, "bg", "VertexImage");
        }

        /// <summary>The buy/equip button of the paint and decorate menus.</summary>
        static void Selection(Component menu, UnityEngine.Events.UnityAction onSelect)
        {
            var selection = Wire(menu, "selectionButton", "SelectionButton");
            selection.gameObject.AddComponent<ButtonHelper>();
            selection.gameObject.AddComponent<Button>().onClick.AddListener(onSelect);
            Wire(selection, "bg", "VertexImage");
        }

        /// <summary>The garage, its sub-menus and the 3D garage the camera shows behind them.</summary>
        static void MakeGarage(MenuStateController menus)
        {
            var render = ObjectOf(Field(menus, "garageRender")).transform;
            var camera = Child(render, "GarageCamera");
            camera.AddComponent<Camera>();
            camera.AddComponent<GarageCameraPositions>();
            camera.AddComponent<GarageCameraController>();
            var turntable = Child(render, "CarRoot").AddComponent<GarageRotateController>();
            var selector = turntable.gameObject.AddComponent<CarSelectorSwap>();
            selector.carRoot = turntable.target;
            Child(render, "Decorations").AddComponent<DecorateManager>();

            var garage = Menu<GarageController>(menus, "garage");
            garage.garageRender = render.gameObject;
            Under(garage.header.transform, selector.carName, selector.carLevel, garage.classText);
            AddButton(garage.header.transform, "PreviousButton", garage.PreviousCar);
            AddButton(garage.header.transform, "NextButton", garage.NextCar);
            Currencies(garage.header.transform);
            Under(garage.statsRoot.transform, garage.statsText);
            AddButton(garage.normalRoot.transform, "UpgradeButton", garage.OpenUpgrade);
            AddButton(garage.normalRoot.transform, "PaintButton", garage.OpenPaint);
            AddButton(garage.normalRoot.transform, "DecorateButton", garage.OpenDecorate);
            var unlock = garage.unlockRoot.AddComponent<CarUnlockMenuController>();
            Under(unlock.partRoot.transform, unlock.partText);
            Under(unlock.availableRoot.transform, unlock.availableText);

            var upgrade = Menu<UpgradeMenuController>(menus, "upgrade");
            foreach (CarUpgradeManager.UpgradeType type in Enum.GetValues(typeof(CarUpgradeManager.UpgradeType)))
            {
                var item = Child(upgrade.upgradeScroll.transform, type.ToString()).AddComponent<UpgradeItemController>();
                item.upgradeType = type;
                Wire(item, "priceController", "PriceController");
                upgrade.upgradeItems.Add(item);
            }
            Currencies(upgrade.transform);

            var paint = Menu<CarPaintController>(menus, "paint");
            Under(paint.viewPay.transform, paint.viewPayButton);
            Tile(paint.PaintItemPrefab);
            Selection(paint, paint.OnSelectButton);
            Currencies(paint.transform);

            var decorate = Menu<CarDecorateController>(menus, "decorate");
            decorate.tabButtonLight = new[] { Child(decorate.transform, "TailSprayLight"), Child(decorate.transform, "DriftMarkLight") };
            AddButton(decorate.transform, "TailSprayTab", () => decorate.OnClickTabButton((int)EnumDecorateUIType.TailSpray));
            AddButton(decorate.transform, "DriftMarkTab", () => decorate.OnClickTabButton((int)EnumDecorateUIType.DriftMark));
            Tile(decorate.NitroItemPrefab);
            Tile(decorate.TireItemPrefab);
            Selection(decorate, decorate.OnSelectButton);
            Currencies(decorate.transform);
        }

        /// <summary>The menu MenuStateController has open, for the screen command.</summary>
        public static string OpenMenu()
        {
            var menus = MenuStateController.Instance;
            if (menus == null) return "none";
            var root = typeof(MenuStateController).GetField("MenuRoot", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            object node = root == null ? null : root.GetValue(root.IsStatic ? null : menus);
            // MenuRoot may be static or instance, so both are looked up; a missing field, a null
            // root or no controller all give "none", else the root's state field as text.
            return node == null ? "none" : Convert.ToString(node.GetType().GetField("state").GetValue(node));
        }
    }
}
