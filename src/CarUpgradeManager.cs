/*
 * Holds upgrade pricing settings and a singleton that reads per-car upgrade and skin prices from
 * the latest economy server response. It also builds an UpgradeData summary of one stat's upgrade
 * progress for a car. The first instance to wake becomes Instance and listens for cloud prefs
 * loading. UpgradeDone is a static relay that raises OnCarUpgraded. Prices come from
 * EconomyHelper.LatestResponse, so they reflect whichever response was received last.
 */
using SimpleJson;
using System;
using UnityEngine;

public class CarUpgradeManager : MonoBehaviour
{
    [Serializable]
    public class UpgradeData
    {
        public CarUpgradeManager.UpgradeType type;
        public int count;
        public int countTotal;
        public float multiplier;
        public float defaultValue;
        public float maxValue;
    }

    [Serializable]
    public class Settings
    {
        public float speedPriceMultiplier = 2.5f;
        public float accelerationPriceMultiplier = 1.25f;
        public float handlingPriceMultiplier = 0.75f;
        public float nitroPriceMultiplier = 1f;
        public float offroadPriceMultiplier = 0.5f;
        public int startPrice = 200;
        public int maxPrice = 30000;
        public int priceRounder = 100;
    }

    /// <summary>
    /// The order matters. Each value's integer indexes the upgradePrices array and is the slot
    /// passed to GetUpgradeCount: SPEED is 0, ACCELERATION 1, HANDLING 2, NITRO 3 and OFFROAD 4.
    /// </summary>
    public enum UpgradeType
    {
        SPEED,
        ACCELERATION,
        HANDLING,
        NITRO,
        OFFROAD
    }

    public static CarUpgradeManager Instance = null;

    public CarUpgradeManager.Settings settings;
    public static event Action<CarUpgradeManager.UpgradeType, int> OnCarUpgraded;
    private void Awake()
    {
        // Only the first instance becomes Instance and subscribes. A later copy does not replace
        // it.
        if (CarUpgradeManager.Instance == null)
        {
            CarUpgradeManager.Instance = this;
            CloudPlayerPrefs.OnLoaded += new Action<CloudPlayerPrefs>(this.OnCloudLoad);
        }
    }
    private void OnDestroy()
    {
        CloudPlayerPrefs.OnLoaded -= new Action<CloudPlayerPrefs>(this.OnCloudLoad);
    }
    private void OnCloudLoad(CloudPlayerPrefs prefs)
    {
        // Only shared prefs trigger ParseSharedJson, which is called with an empty string.
        if (prefs.IsShared)
        {
            this.ParseSharedJson(string.Empty);
        }
    }
    /// <summary>
    /// The method is static so callers need no instance. It does nothing when there are no
    /// subscribers.
    /// </summary>
    public static void UpgradeDone(CarUpgradeManager.UpgradeType type, int price)
    {
        if (CarUpgradeManager.OnCarUpgraded != null)
        {
            CarUpgradeManager.OnCarUpgraded(type, price);
        }
    }
    /// <summary>
    /// Reads cars, then the car's prefab name, then upgradePrices, and takes the entry at the
    /// enum's index; HANDLING reads index 2, for example. The entry is parsed from its string form.
    /// If the key is missing or the array has no entry at that index, the price falls back to 1000.
    /// </summary>
    public int GetUpgradePrice(CarInfo car, CarUpgradeManager.UpgradeType upgradeType)
    {
        JsonObject json = EconomyHelper.LatestResponse.GetJson("cars");
        JsonObject json2 = json.GetJson(car.prefabName);
        if (json2.ContainsKey("upgradePrices"))
        {
            int num = (int)upgradeType;
            JsonArray jsonArray = (JsonArray)json2["upgradePrices"];
            if (jsonArray.Count > num)
            {
                return int.Parse(jsonArray[num].ToString());
            }
        }
        return 1000;
    }
    /// <summary>
    /// Reads skinPrices under the car's prefab name and returns the named skin's entry, with 1
    /// passed as the default.
    /// </summary>
    public int GetSkinPrice(CarInfo car, string skinName)
    {
        JsonObject json = EconomyHelper.LatestResponse.GetJson("cars");
        JsonObject json2 = json.GetJson(car.prefabName);
        JsonObject json3 = json2.GetJson("skinPrices");
        return json3.GetInt(skinName, 1);
    }
    public CarUpgradeManager.UpgradeData GetUpgradeData(CarInfo car, CarUpgradeManager.UpgradeType upgradeType)
    {
        CarUpgradeManager.UpgradeData upgradeData = new CarUpgradeManager.UpgradeData();
        // An upgrade type outside the five cases leaves every field at its zero default.
        switch (upgradeType)
        {
            case CarUpgradeManager.UpgradeType.SPEED:
                // count is capped by the car's total. Example: 7 stored speed upgrades with
                // speedCount 5 give count 5, so count never exceeds countTotal.
                upgradeData.count = Mathf.Min(CarManager.Instance.GetUpgradeCount(car.prefabName, 0), car.speedCount);
                upgradeData.countTotal = car.speedCount;
                upgradeData.multiplier = this.settings.speedPriceMultiplier;
                upgradeData.defaultValue = car.defaultValues.normalMaxSpeed;
                upgradeData.maxValue = car.maxValues.normalMaxSpeed;
                break;
            case CarUpgradeManager.UpgradeType.ACCELERATION:
                upgradeData.count = Mathf.Min(CarManager.Instance.GetUpgradeCount(car.prefabName, 1), car.accelerationCount);
                upgradeData.countTotal = car.accelerationCount;
                upgradeData.multiplier = this.settings.accelerationPriceMultiplier;
                upgradeData.defaultValue = car.defaultValues.acceleration;
                upgradeData.maxValue = car.maxValues.acceleration;
                break;
            case CarUpgradeManager.UpgradeType.HANDLING:
                upgradeData.count = Mathf.Min(CarManager.Instance.GetUpgradeCount(car.prefabName, 2), car.handlingCount);
                upgradeData.countTotal = car.handlingCount;
                upgradeData.multiplier = this.settings.handlingPriceMultiplier;
                upgradeData.defaultValue = car.defaultValues.turnSpeed;
                upgradeData.maxValue = car.maxValues.turnSpeed;
                break;
            case CarUpgradeManager.UpgradeType.NITRO:
                upgradeData.count = Mathf.Min(CarManager.Instance.GetUpgradeCount(car.prefabName, 3), car.nitroCount);
                upgradeData.countTotal = car.nitroCount;
                upgradeData.multiplier = this.settings.nitroPriceMultiplier;
                upgradeData.defaultValue = car.defaultValues.boostPerSecond;
                upgradeData.maxValue = car.maxValues.boostPerSecond;
                break;
            case CarUpgradeManager.UpgradeType.OFFROAD:
                upgradeData.count = Mathf.Min(CarManager.Instance.GetUpgradeCount(car.prefabName, 4), car.offroadCount);
                upgradeData.countTotal = car.offroadCount;
                upgradeData.multiplier = this.settings.offroadPriceMultiplier;
                upgradeData.defaultValue = car.defaultValues.offroad;
                upgradeData.maxValue = car.maxValues.offroad;
                break;
        }
        return upgradeData;
    }
}
