// The mainmenu scene's messages, notice, activities (sign-in calendar, pay event, football cup), red dots and menu tutorial as the
// editor had set them; the init scene's store products of the activities and the item tables their rewards name.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
    public static partial class Scenes
    {
        /// <summary>The pay event's and the football cup's products, and LocalDataManager's item and icon tables (the rewards' names and icons).</summary>
        static void MakeActivityData(GameObject managers)
        {
            var inapp = managers.GetComponent<InappHelper>();
            foreach (var id in new[] { ActivityUtils.Key_ProductId_Pay, ActivityUtils.Key_ProductId_FootBall_AE86 })
                inapp.inappList.Add(new InappHelper.InappItem { name = id, producType = UnityEngine.Purchasing.ProductType.Consumable,
                    producTypeApple = UnityEngine.Purchasing.ProductType.Consumable, googlePlayId = id, windowsPhoneId = id, appleStoreId = id });
            var data = managers.GetComponent<LocalDataManager>();
            data.itemDataList = ScriptableObject.CreateInstance<ItemDataList>();
            data.itemDataList.dataList.Add(new ItemData { id = 1, nameId1 = "COINS", resourceId = 1, value1 = "coins" });
            data.itemDataList.dataList.Add(new ItemData { id = 2, nameId1 = "DIAMONDS", resourceId = 2, value1 = "diamonds" });
            data.resourceDataList = ScriptableObject.CreateInstance<ResourceDataList>();
            data.resourceDataList.dataList.Add(new ResourceData { id = 1, path = "ItemIcon/cashIcon" });
            data.resourceDataList.dataList.Add(new ResourceData { id = 2, path = "ItemIcon/hardCurrency" });
        }

        static void MakeMessages(MenuStateController menus)
        {
            var main = Menu<MainMenuController>(menus, "mainMenu");
            // These windows animate in and out: the activity the main menu opens once it is in (SIGNIN) finds it open and closes
            // it, and the button of a tutorial step that leaves a window is still there when its click ends the step.
            foreach (var window in new[] { "mainMenu", "garage", "careerMenu" })
                ObjectOf(Field(menus, window)).GetComponent<BaseMenuController>().contentWindow.AddComponent<ContentAnimation>().duration = 0.05f;

            // MESSAGES lists the news, one item each.
            var messages = Menu<MessageMenuController>(menus, "messageView");
            messages.menuTitle = "MESSAGES";
            Object.DestroyImmediate(messages.messageItemPrefab);
            messages.messageItemPrefab = (GameObject)Resources.Load("MessageItem");

            // The player's card on the main menu: name, level, XP bar and the messages button with its red dot for unread news.
            var card = Child(main.transform, "PlayerCard").AddComponent<RectTransform>().gameObject.AddComponent<ProfileData>();
            Keep(card, "Username", "Level", "XpBar", "messageButton", "messageNew");
            Wire(card, "carPreview", "CarPreviewController");
            Under(card.messageButton, RedDot(card.messageNew).transform);

            // The notice button and its dialog, which opens by itself for a notice not yet read.
            var notice = Child(main.transform, "Notice").AddComponent<NoticeMenuController>();
            notice.contentWindow.AddComponent<ContentAnimation>();
            notice.contentWindow.SetActive(false);
            Under(notice.contentWindow.transform, notice.noticeDlg.transform);
            Under(notice.noticeDlg.transform, notice.noticeTitle, notice.contentRect);
            Under(notice.contentRect, notice.contentText);
            Under(AddButton(notice.transform, "NoticeButton", notice.onNoticeClickCallBack), notice.noticeBtnText);
            Under(AddButton(notice.noticeDlg.transform, "SureButton", notice.onCloseClickCallBack), notice.sureBtnText);

            // The main menu's entries of the pay event and the football cup (one shows at a time).
            var pay = (MainMenuPayActivity)Wire(main, "mainMenuPayActivity", "MainMenuPayActivity");
            Under(pay.payActivityButton, pay.payActivityText);
            var cup = (MainMenuFootBallWorldCup)Wire(main, "mainMenuFootBallWorldCup", "MainMenuFootBallWorldCup");
            Under(cup.footBallWorldCupButton.transform, cup.footBallWorldCupMoreThanThreeDays.transform, cup.footBallWorldCupLessThanThreeDays.transform);
            Under(cup.footBallWorldCupMoreThanThreeDays.transform, cup.footBallWorldCupDaysText);
            Under(cup.footBallWorldCupLessThanThreeDays.transform, cup.footBallWorldCupHoursText, cup.footBallWorldCupMinutesText, cup.footBallWorldCupSceondsText);
            foreach (var entry in new Component[] { pay, cup }) entry.gameObject.SetActive(false);

            var sign = Menu<SignInController>(menus, "signIn");
            sign.menuTitle = "DAILY_REWARDS";
            MakeSignIn(sign);

            // The pay event's window: its reward items are clones of an item template.
            var payWindow = SubMenu<UIPayActivity>();
            payWindow.buttonPay.gameObject.AddComponent<InappItemHelper>().itemId = ActivityUtils.Key_ProductId_Pay;
            Under(payWindow.rewardParent.transform, payWindow.cloneItem.transform);
            payWindow.cloneItem.SetActive(false);
            var item = payWindow.cloneItem.AddComponent<UIRewardItem>();
            Under(item.name2Obj.transform, item.name2Text);
            Under(item.name3Obj.transform, item.name3Text);

            // The football cup's window buys its pack through its own store item.
            Wire(SubMenu<FootBallWorldCupController>(), "inappItem", "InappItemHelper");

            // The decorate button's red dot, until DECORATE was opened once.
            var decorate = Menu<GarageController>(menus, "garage").normalRoot.transform.Find("DecorateButton");
            var dot = decorate.gameObject.AddComponent<RedDotPlayerPrefsTrigger>();
            dot.redDotKey = RedDotKey.GarageDecorate;
            dot.playerPrefsKey = dot.redDotKey.ToString();
            dot.obj = RedDot(Child(decorate, "RedDot"));

            MakeMenuTutorial(menus, main);
        }

        /// <summary>The sign-in calendar: a title bar and a tile a day ("Day0".., the names SignInController looks up).</summary>
        static void MakeSignIn(SignInController sign)
        {
            Child(Child(sign.transform, "Bar").transform, "Text").AddComponent<Text>();
            for (int i = 0; i < 7; i++)
            {
                var day = Child(sign.transform, "Day" + i).transform;
                Child(day, "date").AddComponent<Text>();
                Child(day, "money").AddComponent<Text>();
                Child(day, "coin").AddComponent<Image>();
                Child(day, "show").AddComponent<Image>();
                Child(day, "receive_mask").AddComponent<Image>();
                Child(Child(day, "tomorrow").transform, "Text").AddComponent<Text>();
                var button = Child(day, "button").transform;
                var video = Video(Child(button, "ADButton"), sign.onVideoSuccess);
                Child(Child(video.transform, "Button content").transform, "x2").AddComponent<TMPro.TextMeshProUGUI>();
                var countdown = Child(Child(video.transform, "VideoButton_count down").transform, "Button content").transform;
                Child(countdown, "x2").AddComponent<TMPro.TextMeshProUGUI>();
                var normal = Child(button, "normal_Button");
                normal.AddComponent<Button>();
                Child(normal.transform, "Text").AddComponent<Text>();
            }
        }

        /// <summary>
        /// The tutorial's overlay (the cut-out and pointer under its root), its talk box, and its steps: each step's
        /// target is the button it points at; a step with a text talks first.
        /// </summary>
        static void MakeMenuTutorial(MenuStateController menus, MainMenuController main)
        {
            var tutorial = made.Select(g => g.GetComponent<MenuTutorialController>()).First(t => t != null);
            Under(tutorial.root.transform, tutorial.left, tutorial.right, tutorial.top, tutorial.bottom, tutorial.frame, tutorial.maskShow, tutorial.pointer, tutorial.pointerHand);
            tutorial.lockScreen.SetActive(false);
            tutorial.clickBackGarage.SetActive(false);
            var talk = (UITalk)Wire(tutorial, "uiTalk", "UITalk");
            talk.parent.AddComponent<CanvasGroup>();
            Under(talk.parent.transform, talk.text, talk.textTwo);
            talk.buttonSkip.AddComponent<Button>().onClick.AddListener(talk.OnClickSkip);
            talk.buttonFinish.AddComponent<Button>().onClick.AddListener(talk.OnClickFinish);
            talk.gameObject.SetActive(false);

            var garageButton = AddButton(main.transform, "GarageButton", main.OnGarageButton);
            var careerButton = main.transform.Find("CareerButton");
            var careerPage = Menu<CareerPageMenuController>(menus, "careerPage");
            var raceButton = AddButton(careerPage.transform, "RaceButton", careerPage.OnRaceButton);

            // The hints: the main menu's own on its career button; the tab bar's copy on the SINGLE and MULTI tabs.
            var tabs = ((MenuTabController)Field(menus, "tabController")).transform;
            var hints = menus.bottomBar.GetComponent<MainMenuTutorial>();
            hints.tabButton = true;
            Under(tabs.Find(MenuState.SINGLE.ToString()), hints.careerHintObj.transform);
            Under(tabs.Find(MenuState.MULTI.ToString()), hints.multiHintObj.transform);
            Under(hints.multiHintObj.transform, hints.multiHindHand.transform);
            main.mainMenuTutorial = careerButton.gameObject.AddComponent<MainMenuTutorial>();
            Object.DestroyImmediate(main.mainMenuTutorial.multiHintObj);
            Object.DestroyImmediate(main.mainMenuTutorial.multiHindHand);
            var garage = Menu<GarageController>(menus, "garage").normalRoot.transform;
            var upgrade = Menu<UpgradeMenuController>(menus, "upgrade").upgradeItems.First(u => u.upgradeType == CarUpgradeManager.UpgradeType.SPEED);
            Step(tutorial, "NEWHAND_FUNCTIONAL_DIALOGUE_01", Menu<CareerMenuController>(menus, "careerMenu").content.transform, true);
            Step(tutorial, "NEWHAND_FUNCTIONAL_DIALOGUE_01_2", raceButton.transform, false);
            Step(tutorial, "NEWHAND_FUNCTIONAL_DIALOGUE_13", Menu<CareerMenuController>(menus, "careerMenu").content.transform, true);
            Step(tutorial, "NEWHAND_FUNCTIONAL_DIALOGUE_13_2", raceButton.transform, false);
            Step(tutorial, "NEWHAND_FUNCTIONAL_DIALOGUE_02", garageButton.transform, true);
            Step(tutorial, "NEWHAND_FUNCTIONAL_DIALOGUE_02_2", garage.Find("UpgradeButton"), false);
            Step(tutorial, "NEWHAND_FUNCTIONAL_DIALOGUE_03", upgrade.buyButton.transform, true);
            Step(tutorial, "NEWHAND_FUNCTIONAL_DIALOGUE_04", tabs.Find(MenuState.MULTI.ToString()), true);
            Step(tutorial, "NEWHAND_FUNCTIONAL_DIALOGUE_08", garage.Find("PaintButton"), true);
        }

        static void Step(MenuTutorialController tutorial, string id, Transform target, bool talks)
        {
            var rect = target.GetComponent<RectTransform>() ?? target.gameObject.AddComponent<RectTransform>();
            tutorial.tutorialItems.Add(new MenuTutorialController.TutorialItem { ID = id, targetItem = rect, tutorialText = talks ? id : null });
        }

        /// <summary>A red dot (blank art) with a dot glyph as its label.</summary>
        static GameObject RedDot(GameObject dot)
        {
            dot.AddComponent<Text>().text = "●";
            return dot;
        }

        static T SubMenu<T>() where T : Component
        {
            return made.Select(g => g.GetComponentInChildren<T>(true)).First(c => c != null);
        }

        /// <summary>Leaves only the named engine-object fields that the editor filled: the others' blank objects are removed and the fields emptied.</summary>
        static void Keep(Component owner, params string[] fields)
        {
            foreach (var f in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (fields.Contains(f.Name) || f.FieldType.Assembly != typeof(GameObject).Assembly || !typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                var value = f.GetValue(owner) as Object;
                if (value is GameObject || value is Component) Object.DestroyImmediate(ObjectOf(value));
                f.SetValue(owner, null);
            }
        }
    }
}
