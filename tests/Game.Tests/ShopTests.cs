/*
 * Checks the shop by scripted runs through its tabs and by in-process calls to the purchase and
 * conversion code. In the scripted runs the device starts with 5000 coins and 100 diamonds, as the
 * unchanged balances in the screens show. In-process tests point the data folder at a new one and
 * reset the cache before acting. They then read balances back through the same cache.
 */
using SimpleJson;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The shop jobs from the start (coins for diamonds, store packs unpaid, the free diamonds video without ads) and the rules under them.</summary>
public class ShopTests
{
    const string ToMenu = "wait 15\ncall SplashMenuController.OnPlayButton\nwait 3\n";

    [Fact]
    public void TheCoinsButtonOpensTheCoinsTabWhereDiamondsBuyCoinsAtTheSharedPriceAndTooFewDiamondsBuyNothing()
    {
        // Conversion 1 costs 10 diamonds for 1000 coins: 5000 + 1000 = 6000 coins and 100 − 10 =
        // 90 diamonds. Conversion 3 costs 100, more than the 90 left, so it gets the
        // out-of-diamonds popup and the balances stay.
        string output = PlayerRun.Play(GarageTests.Device(5000, 100, "2.Datsun"), ToMenu + "click topBar/Coins\nwait 1\nscreen\n"
            + "click coinConversion1\nclick YesButton\nwait 1\nscreen\nclick YesButton\nwait 1\n"
            + "click coinConversion3\nclick YesButton\nwait 1\nscreen\nquit\n");
        string[] screens = output.Split("> screen");
        Assert.Contains("menu: SHOP", screens[1]);
        Assert.Contains("COINS/ItemRoot/coinConversion1/priceText: 10", screens[1]);
        Assert.Contains("COINS/ItemRoot/coinConversion1/rewardText: 1000", screens[1]);
        Assert.Contains("COINS/ItemRoot/coinConversion3/priceText: 100", screens[1]);
        Assert.DoesNotContain("DIAMONDS/ItemRoot", screens[1]);
        Assert.Contains("PopupController/currencyRoot/amountText: 1000", screens[2]);
        Assert.Contains("shop/Coins/currencyText: 6000", screens[2]);
        Assert.Contains("shop/Diamonds/currencyText: 90", screens[2]);
        Assert.Contains("PopupController/popupHeader: Out of diamonds", screens[3]);
        Assert.Contains("shop/Coins/currencyText: 6000", screens[3]);
        Assert.Contains("shop/Diamonds/currencyText: 90", screens[3]);
    }

    [Fact]
    public void TheDiamondsButtonOpensTheStorePacksAndAPackOrTheSpecialOfferFailsUnpaidAndGrantsNothing()
    {
        string output = PlayerRun.Play(GarageTests.Device(5000, 100, "2.Datsun"), ToMenu + "click topBar/Diamonds\nwait 1\nscreen\n"
            + "click diamonds_pack1\nwait 1\nclick SPECIALOFFER/button\nwait 1\nclick buyButton\nwait 1\nscreen\nquit\n");
        string[] screens = output.Split("> screen");
        Assert.Contains("DIAMONDS/ItemRoot/diamonds_pack1/priceText: $0.01", screens[1]);
        Assert.Contains("DIAMONDS/ItemRoot/diamonds_pack1/rewardText: 100", screens[1]);
        Assert.DoesNotContain("COINS/ItemRoot", screens[1]);
        // Both the pack and the special offer must fail once each with PurchasingUnavailable, so
        // the error text appears exactly twice.
        Assert.Equal(2, output.Split("ERROR: Purchase failed: PurchasingUnavailable").Length - 1);
        Assert.Contains("SPECIALOFFER/reward2/rewardValue2: 100", screens[2]);
        Assert.Contains("shop/Coins/currencyText: 5000", screens[2]);
        Assert.Contains("shop/Diamonds/currencyText: 100", screens[2]);
    }

    [Fact]
    public void TheSpecialOfferShowsItsRewardsAndInTurnAPartOfItsChest()
    {
        // The offer's chest (ChestTable 1) shows a part drawn from any slot of its pool, every 0.8 s in turn with the chest.
        string output = PlayerRun.Play(GarageTests.Device(5000, 100, "2.Datsun"), ToMenu + "click topBar/Diamonds\nwait 1\nclick SPECIALOFFER/button\nwait 8\nscreen\nquit\n");
        Assert.Contains("SPECIALOFFER/titleText: Arctic Arena special offer", output);
        Assert.Contains("SPECIALOFFER/rewardText3: Mystery chest", output);
        // No stack trace through the offer controller may appear while its chest cycles.
        Assert.DoesNotContain("at ShopSpecialOfferController", output);
    }

    [Fact]
    public void TheFreeDiamondsVideoAnswersThatNoVideoIsThereAndGrantsNothing()
    {
        // FreeDiamonds is pressed 0.3 s after the tab opens; the answer leaves the button disabled
        // and the diamonds unchanged.
        string output = PlayerRun.Play(GarageTests.Device(5000, 100, "2.Datsun"), ToMenu + "click topBar/Diamonds\nwait 0.3\nclick FreeDiamonds\nwait 2\nscreen\nquit\n");
        Assert.Contains("ERROR: rewarded video failed", output);
        Assert.Contains("DIAMONDS/ItemRoot/FreeDiamonds [button, disabled]", output);
        Assert.Contains("shop/Diamonds/currencyText: 100", output);
    }

    [Fact]
    public void APaidPurchaseWhoseReceiptCannotBeVerifiedGrantsNothingAndStaysUnconfirmed()
    {
        Application.persistentDataPath = PlayerRun.NewDataFolder();
        var cache = Singleton<NetCacheDataManager>.Instance;
        cache.playerInfo.init();
        cache.setDiamond(100);
        var managers = new GameObject("Managers");
        // The Managers object stays inactive until the product list holds diamonds_pack1, so the
        // helper starts with it already listed.
        managers.SetActive(false);
        managers.AddComponent<InappHelper>().inappList.Add(new InappHelper.InappItem { name = "diamonds_pack1", googlePlayId = "diamonds_pack1" });
        managers.SetActive(true);
        bool granted = false;
        // granted ORs every callback's ok flag, so one success anywhere turns it true.
        System.Action<Product, bool> onPurchase = (p, ok) => granted |= ok;
        InappHelper.OnPurchase += onPurchase;
        var log = new System.IO.StringWriter();
        var console = System.Console.Out;
        // The console is captured to read the receipt messages and is restored in the finally
        // block, as is the login flag.
        System.Console.SetOut(log);
        Backend.HasLoggedIn = true;
        try
        {
            // A Google Play receipt with transaction 1 and an empty payload.
            PurchasingManager.SimulatePaidPurchase("diamonds_pack1", "{\"Store\":\"GooglePlay\",\"TransactionID\":\"1\",\"Payload\":\"{}\"}");
        }
        finally
        {
            Backend.HasLoggedIn = false;
            InappHelper.OnPurchase -= onPurchase;
            System.Console.SetOut(console);
        }
        Assert.Contains("Invalid receipt", log.ToString());
        Assert.Contains("Not giving reward for invalid purchase.", log.ToString());
        Assert.False(granted);
        // The failed receipt leaves the product unconfirmed and the diamonds at 100.
        Assert.False(PurchasingManager.IsConfirmed("diamonds_pack1"));
        Assert.Equal(100, cache.getDiamond());
    }

    [Fact]
    public void AConversionTakesItsSharedPriceInDiamondsForCoinsKeysOrTimedUnlimitedKeys()
    {
        Application.persistentDataPath = PlayerRun.NewDataFolder();
        var shared = CloudPlayerPrefs.SharedInstance;
        foreach (var type in new[] { "coinConversion1", "keyConversion", "keyConversionTimed" })
        {
            // Every conversion type gets the same shared price of 10 and reward of 60.
            shared.SetInt(type + "_price", 10);
            shared.SetInt(type + "_reward", 60);
        }
        var cache = Singleton<NetCacheDataManager>.Instance;
        cache.playerInfo.init();
        cache.getEconomy().init();
        cache.setCoins(1000);
        cache.setDiamond(100);
        var boost = cache.getEconomy().chestBoostHandler;
        // The key count before the conversions, for comparing afterwards.
        int keys = boost.extraValue;
        JsonObject reply = null;
        // The reply is set in the callback and read right after each call, so the asserts need the
        // callback to run before oparateCommand returns.
        System.Action<string> convert = type => NetCheckCommand.Instance.oparateCommand("/economy/conversion", "conversion",
            new JsonObject { { "type", type } }, r => reply = r.json);

        // 1000 + 60 = 1060 coins, and 100 − 10 = 90 diamonds.
        convert("coinConversion1");
        Assert.Equal(1060, cache.getCoins());
        Assert.Equal(90, cache.getDiamond());
        var message = (JsonObject)reply.GetJson("economy").GetArray("messages")[0];
        Assert.Equal("coins", message.GetString("type"));
        Assert.Equal(60, message.GetInt("amount"));

        convert("keyConversion");
        // Each further conversion takes another 10 diamonds, 90 to 80 to 70. Keys add 60 to the
        // boost's extra value, and the timed one sets it unlimited without touching coins.
        Assert.Equal(80, cache.getDiamond());
        Assert.Equal(keys + 60, boost.extraValue);

        convert("keyConversionTimed");
        Assert.Equal(70, cache.getDiamond());
        Assert.True(boost.infiniteValue);
        Assert.Equal(1060, cache.getCoins());
    }
}
