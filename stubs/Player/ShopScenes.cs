// The shop as the editor had set it: the store catalogue of the init scene's InappHelper, the shop menu's tabs, pages and
// items in the mainmenu scene, and the top bar's buttons that open the shop on a tab.
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace GamePlayer
{
    public static partial class Scenes
    {
        // The store packs of the diamonds tab and the special offer's pack (its row in the shared "SuperDiscountPackTable").
        static readonly string[] DiamondPacks = { "diamonds_pack1", "diamonds_pack2", "diamonds_pack3" };
        static readonly string[] OfferPacks = { "arctic_arena_gift" };
        // The trades of diamonds for coins and chest keys ("<type>_price"/"_reward" in the shared config).
        static readonly string[] CoinTrades = { "coinConversion1", "coinConversion2", "coinConversion3" };
        static readonly string[] KeyTrades = { "keyConversion", "keyConversionTimed" };
        const float PageHeight = 100f;

        /// <summary>The products InappHelper registers with the store, each under its own id in every store.</summary>
        static void ShopCatalogue(InappHelper inapp)
        {
            foreach (var id in DiamondPacks.Concat(OfferPacks))
                inapp.inappList.Add(new InappHelper.InappItem { name = id, producType = ProductType.Consumable, producTypeApple = ProductType.Consumable,
                    googlePlayId = id, windowsPhoneId = id, appleStoreId = id });
        }

        static void MakeShop(MenuStateController menus)
        {
            var bar = ObjectOf(Field(menus, "topBar")).transform;
            var header = bar.GetComponent<MenuHeaderController>();
            bar.Find("Coins").gameObject.AddComponent<Button>().onClick.AddListener(header.OnSoftCurrency);
            bar.Find("Diamonds").gameObject.AddComponent<Button>().onClick.AddListener(header.OnHardCurrency);
            AddButton(bar, "Keys", header.OnChestUpgrades);

            var shop = Menu<ShopMenuController>(menus, "shop");
            Currencies(shop.transform);
            // The pages lie one under the other in a scroll view that shows one page; the tabs scroll it to theirs.
            var pages = Child(shop.transform, "Pages");
            shop.scrollSnap = pages.AddComponent<ScrollSnap>();
            var content = Child(pages.transform, "Content").AddComponent<RectTransform>();
            content.sizeDelta = new Vector2(PageHeight, PageHeight * 4);
            pages.GetComponent<ScrollRect>().content = content;
            var tabs = shop.shopTabController = Child(shop.transform, "Tabs").AddComponent<ShopTabController>();
            tabs.gameObject.AddComponent<RectTransform>();
            tabs.testScroll = shop.scrollSnap;

            var coins = Page(tabs, content, ShopState.COINS);
            foreach (var id in CoinTrades) Item(coins, id);
            var diamonds = Page(tabs, content, ShopState.DIAMONDS);
            // The free diamonds video is the diamonds page's first item (ShopTabController marks it as opened from the shop).
            var free = Child(diamonds, "FreeDiamonds");
            free.AddComponent<Button>();
            var video = free.AddComponent<VideoButton>();
            video.placementID = "FREE_DIAMONDS";
            video.rewardID = "videoReward";
            video.freediamonds = true;
            video.onSuccess.AddListener(shop.OnFreeVideoCompleted);
            Under(free.transform, shop.openRoot.transform, shop.closedRoot.transform);
            Under(shop.openRoot.transform, shop.rewardLabel, shop.remainingContainer);
            Under(shop.remainingContainer, shop.remainingText);
            foreach (var id in DiamondPacks) Item(diamonds, id).gameObject.AddComponent<InappItemHelper>().itemId = id;
            var keys = Page(tabs, content, ShopState.KEYS);
            foreach (var id in KeyTrades) Item(keys, id);
            Under(keys.transform, shop.unlimitedKeys.transform);
            keys.Find("keyConversionTimed").gameObject.AddComponent<KeyIAPHelper>();

            var offerPage = Page(tabs, content, ShopState.SPECIALOFFER).parent;
            shop.specialOfferTab = tabs.specialOfferTab = tabs.transform.Find("SPECIALOFFER").gameObject;
            var offer = shop.specialOfferController = offerPage.gameObject.AddComponent<ShopSpecialOfferController>();
            Wire(offer, "inappItem", "InappItemHelper");
            Under(offer.reward1.transform, offer.rewardText1, offer.rewardValue1);
            Under(offer.reward2.transform, offer.rewardText2, offer.rewardValue2);
            Under(offer.tips.transform, offer.tipsText);
            Under(offer.maskObj.transform, offer.maskText);
            Under(offer.carPart.transform, offer.carPartImage);
            ((CarPreviewController)Wire(offer, "carPreviewController", "CarPreviewController")).ShowSelectedCar = false;
        }

        /// <summary>A tab and its page (inactive tabs are not counted); the page's items go under its ItemRoot.</summary>
        static Transform Page(ShopTabController tabs, RectTransform content, ShopState state)
        {
            var tab = Child(tabs.transform, state.ToString());
            tab.AddComponent<RectTransform>();
            tab.AddComponent<TabButton>().shopState = state;
            var page = Child(content, state.ToString()).AddComponent<RectTransform>();
            page.anchoredPosition = new Vector2(0, -PageHeight * tabs.tabContent.Count);
            tabs.tabContent.Add(page.gameObject);
            return Child(page, "ItemRoot").transform;
        }

        static ShopItemController Item(Transform itemRoot, string id)
        {
            var item = Child(itemRoot, id).AddComponent<ShopItemController>();
            item.itemId = id;
            item.gameObject.AddComponent<Button>().onClick.AddListener(item.OnBuy);
            return item;
        }
    }
}
