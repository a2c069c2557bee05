using Xunit;

/// <summary>The local economy's upgrade price: the car's total price shared by its upgrades' weights, on the 0.85x²+0.15x curve, rounded up to 50.</summary>
public class UpgradePriceTests
{
    [Fact]
    public void TheUpgradePriceFollowsTheCurveOfTheCarsTotalPrice()
    {
        var shared = CloudPlayerPrefs.SharedInstance;
        shared.SetString("cars", "{\"Test\":{\"totalPrice\":60000}}");
        shared.SetString("CarUpgradeManager", "{\"settings\":{\"speedPriceMultiplier\":2.5,\"accelerationPriceMultiplier\":1.25,"
            + "\"handlingPriceMultiplier\":0.75,\"nitroPriceMultiplier\":1,\"offroadPriceMultiplier\":0.5}}");
        var economy = Singleton<NetOparatePurchaseCommand>.Instance;
        // Speed's share is 60000 * 12.5/30 = 25000: half of it spread evenly over 5 levels, the rest along the curve.
        Assert.Equal(2500, economy.getUpgradePrice("Test", 0, new[] { 0, 0, 0, 0, 0 }));
        Assert.Equal(8850, economy.getUpgradePrice("Test", 0, new[] { 4, 0, 0, 0, 0 }));
        Assert.Equal(1300, economy.getUpgradePrice("Test", 2, new[] { 0, 0, 2, 0, 0 }));
    }
}
