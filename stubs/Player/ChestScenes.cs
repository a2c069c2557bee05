// The mainmenu scene's car-part buttons, car build menu, chest screens and reward panels, as the editor had set them.
using System;
using UnityEngine;
using UnityEngine.UI;
using VallaNex;

namespace GamePlayer
{
    public static partial class Scenes
    {
        static void MakeChests(MenuStateController menus)
        {
            // The garage's lock menu: one buy button a car part (UnlockButtonHelper hands its click to the menu).
            var unlock = Menu<GarageController>(menus, "garage").unlockRoot.GetComponent<CarUnlockMenuController>();
            foreach (CarManager.CarPart part in Enum.GetValues(typeof(CarManager.CarPart)))
            {
                var button = Child(unlock.partRoot.transform, part.ToString()).AddComponent<UnlockButtonHelper>();
                button.partType = part;
                Under(button.priceRoot.transform, button.priceText, button.currencyIcon);
                unlock.partButtons.Add(button);
            }
            // The menus' own video button and car preview, not the chest screen's ones below.
            Wire(unlock, "voidButton", "VideoButton");
            Wire(Menu<DailyChallengeMenuController>(menus, "dailyChallenge"), "carPreview", "CarPreviewController");

            // The car build screen that CheckForUnlock opens: going on marks the built car as shown.
            AddButton(ObjectOf(Field(menus, "carBuild")).transform, "ContinueButton", () =>
            {
                CarManager.Instance.SetUnlockedCarID(0);
                menus.PreviousMenu();
            });

            // The keys screen: how many keys and when the next one comes.
            Child(ObjectOf(Field(menus, "chestUpgradeView")).transform, "Keys").AddComponent<ChestBonusController>();

            var rewards = menus.rewardsController;
            foreach (var panel in new[] { rewards.stripe.gameObject, rewards.experienceGain }) panel.AddComponent<RectTransform>();
            foreach (var panel in new[] { rewards.levelRoot, rewards.leagueRoot, rewards.whatsNewRoot })
            {
                panel.SetActive(false);
                panel.AddComponent<BaseTransition>();
            }
            rewards.whatsNewRoot.AddComponent<WhatsNewController>();
            AddButton(rewards.levelRoot.transform, "ClaimButton", rewards.OnClaimLevelBonus);
            AddButton(rewards.leagueRoot.transform, "ClaimButton", rewards.OnClaimLeagueBonus);
            rewards.chestController = ChestScreen(rewards.transform);
        }

        /// <summary>The chest screen the rewards open each chest on: the chest, its reward cards and its claim buttons.</summary>
        static ChestOpenController ChestScreen(Transform parent)
        {
            var go = Child(parent, "ChestOpen");
            go.SetActive(false);
            go.AddComponent<RectTransform>();
            var chest = go.AddComponent<ChestOpenController>();
            chest.trophyRender.AddComponent<Button>();
            chest.trophyRender.AddComponent<CanvasGroup>();

            var model = (ChestController)Wire(chest, "chestController", "ChestController");
            foreach (ChestType type in Enum.GetValues(typeof(ChestType)))
            {
                var root = Child(model.chestRoot, type.ToString());
                root.AddComponent<Animator>();
                model.chests.Add(new ChestController.Reward { root = root, openAnimationClip = "Open", type = type });
            }

            // Four reward cards; a card's "DisplayRoot/ChetsItem/DuplicateRoot" is what ShowCurrency looks up.
            for (int i = 1; i <= 4; i++)
            {
                var card = Child(go.transform, "Item" + i);
                card.SetActive(false);
                card.AddComponent<RectTransform>();
                var display = Child(card.transform, "DisplayRoot");
                display.AddComponent<RectTransform>();
                var content = Child(display.transform, "ChetsItem");
                var duplicate = Child(content.transform, "DuplicateRoot");
                duplicate.SetActive(false);
                AddButton(duplicate.transform, "ConvertButton", chest.OnConvertButton);
                var item = card.AddComponent<ChestItemDisplayController>();
                // The title is on the card's normal background and the part's title on the part background: ShowPart and
                // ShowCurrency switch the two backgrounds, so a part shows no title left from a currency.
                Under(content.transform, item.NormalBGRoot.transform, item.PartBGRoot.transform, item.amountText);
                Under(item.NormalBGRoot.transform, item.titleText);
                Under(item.PartBGRoot.transform, item.titlePartText);
                Wire(item, "skinItem", "SkinItemController").gameObject.SetActive(false);
                var preview = item.partRoot.AddComponent<CarPreviewController>();
                preview.ShowSelectedCar = false;
                item.partRoot.AddComponent<RenderImageRaw>();
                chest.itemDisplays.Add(item);
                chest.displayRoots.Add(display.transform);
                chest.duplicateRoots.Add(duplicate);
                chest.duplicateAmounts.Add(Child(duplicate.transform, "Amount").AddComponent<TMPro.TextMeshProUGUI>());
                chest.duplicateNames.Add(Child(duplicate.transform, "Name").AddComponent<TMPro.TextMeshProUGUI>());
                chest.items.Add(Child(chest.itemRoot, "Item" + i).transform);
                chest.itemTargets.Add(Child(card.transform, "Target").transform);
                chest.x2Picture.Add(Child(card.transform, "X2"));
            }

            // A chest not yet upgraded: open it with a key (or a video) in the unlock panel, or take it as it is.
            var upgrade = chest.UpgradeButtonRoot.transform;
            var panel = Child(upgrade, "UnlockPanel").AddComponent<ChestUnlockController>();
            panel.gameObject.SetActive(false);
            AddButton(upgrade, "UpgradeButton", () =>
            {
                panel.gameObject.SetActive(true);
                panel.Init(false);
            });
            AddButton(upgrade, "SkipButton", chest.OnSkipUpgrade);
            panel.unlockButton.AddComponent<Button>().onClick.AddListener(() =>
            {
                panel.gameObject.SetActive(false);
                chest.OnUpgradeChest();
            });
            panel.cancelButton.AddComponent<Button>().onClick.AddListener(() => panel.gameObject.SetActive(false));
            Under(panel.keyRoot.transform, panel.keyCount);
            var timer = Child(panel.keyRoot.transform, "KeyTimer").AddComponent<ChestBonusController>();
            Under(Child(timer.transform, "NextKey").transform, timer.timeLeft);
            chest._ButtonPaiWei = Video(panel.videoButton, panel.UseVideo, chest.OnVideoCompleted);

            // A bonus chest: take it, or double it by video.
            AddButton(chest.BounsButtonRoot.transform, "OpenButton", chest.OnBounsOpen);
            chest._ButtonBounse = Video(Child(chest.BounsButtonRoot.transform, "VideoButton"), chest.OnBounsVedioCompleted);

            // An upgraded chest: claim it, or claim it doubled by video.
            var claim = AddButton(chest.NormalButtonRoot.transform, "ClaimButton", chest.OnNormalOpen);
            Under(claim, chest.normalButtonText);
            chest.normalButtonOkContent = chest.normalButtonText.gameObject.AddComponent<I2.Loc.Localize>();
            chest._ButtonNormal = Video(Child(chest.NormalButtonRoot.transform, "VideoButton"), chest.OnNormalVedioCompleted);

            chest.ExitButtonObject.AddComponent<Button>().onClick.AddListener(chest.OnExitButton);
            return chest;
        }

        /// <summary>A rewarded-video button: what a watched video grants runs in order.</summary>
        static VideoButton Video(GameObject go, params UnityEngine.Events.UnityAction[] onSuccess)
        {
            go.AddComponent<Button>();
            var video = go.AddComponent<VideoButton>();
            video.adFormat = IronSourceHelper.AdFormat.REWARDED_VIDEO;
            foreach (var action in onSuccess) video.onSuccess.AddListener(action);
            return video;
        }
    }
}
