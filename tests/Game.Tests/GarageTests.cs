/*
 * Drives the garage from the main menu on a returning player's device and checks car browsing,
 * upgrades, paint and decorations against the text of the screen dumps. A second run on the same
 * data folder shows what the save kept. Device builds the economy these runs start from, and it is
 * internal so that MessageTests can reuse it. The money checks are plain arithmetic on the
 * starting coins and diamonds.
 */
using System.Linq;
using Xunit;

/// <summary>The garage jobs from the start: choose a car, upgrade, paint, decorate, and what the save keeps.</summary>
public class GarageTests
{
    const string ToGarage = "wait 15\ncall SplashMenuController.OnPlayButton\nwait 3\ncall MainMenuController.OnGarageButton\nwait 2\n";

    /// <summary>A returning player's device (the save has XP, so the start skips the tutorials): the save's economy with these currencies and fully built cars.</summary>
    internal static string Device(int coins, int diamonds, params string[] cars)
    {
        // Every listed car is stored fully built: all five parts are true and all five upgrade
        // prices are zero.
        var economy = new
        {
            coins,
            diamonds,
            xp = new { level = 2, totalXP = 300, totalXPToday = 0 },
            cars = cars.ToDictionary(c => c, c => new { upgradePrices = new int[5], parts = new[] { true, true, true, true, true } }),
        };
        return PlayerRun.Device(economy);
    }

    [Fact]
    public void TheGarageShowsEachCarAndAnOwnedCarChosenThereIsStillSelectedAfterANewStart()
    {
        // Two cars are owned. The third car shown, Muscle, is not in the save, so it shows its
        // unlock level instead.
        string data = Device(5000, 100, "2.Datsun", "Lancia");
        // Next is pressed twice, so the back press leaves while Muscle is shown. The second run
        // still shows Lancia, the last owned car passed.
        string first = PlayerRun.Play(data, ToGarage + "screen\nclick NextButton\nwait 1\nscreen\nclick NextButton\nwait 1\nscreen\n"
            + "call MenuStateController.OnBackButtonPressed\nwait 2\nquit\n");
        Assert.Contains("garage/header/carName: Datsun", first);
        Assert.Contains("garage/header/carLevel: Level 0/25", first);
        Assert.Contains("garage/statsRoot/statsText: Time played", first);
        Assert.Contains("garage/header/carName: Lancia", first);
        Assert.Contains("garage/header/carName: Muscle", first);
        Assert.Contains("garage/unlockRoot/availableRoot/availableText: Unlocked at <color=green> Level 3 </color>", first);

        string second = PlayerRun.Play(data, ToGarage + "screen\nquit\n");
        Assert.Contains("garage/header/carName: Lancia", second);
    }

    [Fact]
    public void AnUpgradeCostsItsPriceRaisesThePartAndTheNextCostsMoreAndAllIsKeptAfterANewStart()
    {
        string data = Device(5000, 100, "2.Datsun");
        // Two HANDLING buys: 5000 - 650 = 4350, then the next price of 800 leaves 3550, and the
        // upgrade count reaches 2 of 25.
        string first = PlayerRun.Play(data, ToGarage + "click UpgradeButton\nwait 1\nscreen\nclick HANDLING/buyButton\nwait 2\nscreen\n"
            + "click HANDLING/buyButton\nwait 2\nscreen\nquit\n");
        string[] screens = first.Split("> screen");
        Assert.Contains("HANDLING/priceController/priceText: 650", screens[1]);
        Assert.Contains("upgrade/Coins/currencyText: 4350", screens[2]);
        Assert.Contains("HANDLING/levelText: 1/5", screens[2]);
        Assert.Contains("HANDLING/priceController/priceText: 800", screens[2]);
        Assert.Contains("upgrade/Coins/currencyText: 3550", screens[3]);
        Assert.Contains("upgrade/upgradeCount: Upgrades: 2/25", screens[3]);

        // A new start on the same folder, where car level 2/25 counts both bought upgrades.
        string second = PlayerRun.Play(data, ToGarage + "screen\nclick UpgradeButton\nwait 1\nscreen\nquit\n");
        Assert.Contains("garage/header/carLevel: Level 2/25", second);
        Assert.Contains("HANDLING/levelText: 2/5", second);
        Assert.Contains("upgrade/Coins/currencyText: 3550", second);
    }

    [Fact]
    public void WithTooFewCoinsAnUpgradeAnswersOutOfCoinsAndChangesNothing()
    {
        // With 100 coins the SPEED buy only opens the popup, and both coins and level stay as they
        // were.
        string output = PlayerRun.Play(Device(100, 100, "2.Datsun"), ToGarage + "click UpgradeButton\nwait 1\nclick SPEED/buyButton\nwait 1\nscreen\nquit\n");
        Assert.Contains("PopupController/popupHeader: Out of coins", output);
        Assert.Contains("PopupController/plainMessage: Get more coins in the shop.", output);
        Assert.Contains("upgrade/Coins/currencyText: 100", output);
        Assert.Contains("SPEED/levelText: 0/5", output);
    }

    [Fact]
    public void PaintBuysACommonSkinWithCoinsAndARareOneWithDiamondsAndTheLastStaysEquipped()
    {
        // Skin 2 costs coins (5000 -> 4500) and skin 3 costs diamonds (100 -> 80, coins
        // unchanged). Leaving paint and opening it again shows gold still equipped.
        string output = PlayerRun.Play(Device(5000, 100, "2.Datsun"), ToGarage + "click PaintButton\nwait 1\n"
            + "click selectButton 2\nclick selectionButton\nclick YesButton\nwait 2\nscreen\n"
            + "click selectButton 3\nclick selectionButton\nclick YesButton\nwait 2\n"
            + "call MenuStateController.OnBackButtonPressed\nwait 1\nclick PaintButton\nwait 1\nscreen\nquit\n");
        string[] screens = output.Split("> screen");
        Assert.Contains("paint/skinName: Datsun red", screens[1]);
        Assert.Contains("paint/Coins/currencyText: 4500", screens[1]);
        Assert.Contains("paint/skinName: Datsun gold", screens[2]);
        Assert.Contains("paint/selectionButton/text: Equipped", screens[2]);
        Assert.Contains("paint/Coins/currencyText: 4500", screens[2]);
        Assert.Contains("paint/Diamonds/currencyText: 80", screens[2]);
    }

    [Fact]
    public void DecorateBuysANitroTrailAndADriftMarkWithDiamondsAndEquipsThem()
    {
        // A trail, then a drift mark, both paid in diamonds: 100 - 30 = 70, then 70 - 50 = 20.
        string output = PlayerRun.Play(Device(5000, 100, "2.Datsun"), ToGarage + "click DecorateButton\nwait 1\n"
            + "click selectButton 2\nclick selectionButton\nclick YesButton\nwait 2\nscreen\n"
            + "click DriftMarkTab\nwait 1\nclick selectButton 3\nclick selectionButton\nclick YesButton\nwait 2\nscreen\nquit\n");
        string[] screens = output.Split("> screen");
        Assert.Contains("decorate/itemName: Blue flame", screens[1]);
        Assert.Contains("decorate/selectionButton/text: Equipped", screens[1]);
        Assert.Contains("decorate/Diamonds/currencyText: 70", screens[1]);
        Assert.Contains("decorate/itemName: Rainbow marks", screens[2]);
        Assert.Contains("decorate/Diamonds/currencyText: 20", screens[2]);
    }
}
