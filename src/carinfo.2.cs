/*
 * Holds one car's upgrade prices, upgrade levels, unlocked parts and owned skins with their
 * prices, and converts them to and from JSON. Parts, prices and upgrades are fixed at five slots
 * by init, and a car counts as unlocked only when all five parts are set. initWithJsonObject calls
 * init first, so all earlier data is dropped.
 */
using System;
using System.Collections.Generic;
using SimpleJson;

public class carinfo
{
    public int[] upgradePrices;
    public List<string> skins;
    public int listIndex;
    public string name;
    public bool[] parts;
    public Dictionary<string, object> skinPrice;
    public int[] upgrades;

    public carinfo()
    {
    }

    public void init()
    {
        // Five is the fixed slot count that every loop and bounds check in this class uses.
        upgradePrices = new int[5];
        skins = new List<string>();
        listIndex = 1;
        name = string.Empty;
        parts = new bool[5];
        skinPrice = new Dictionary<string, object>();
        upgrades = new int[5];
        for (int i = 0; i < 5; ++i)
        {
            upgradePrices[i] = 0;
            upgrades[i] = 0;
            parts[i] = false;
        }
    }

    public void unlockAllPart()
    {
        for (int i = 0; i < 5; ++i)
        {
            parts[i] = true;
        }
    }

    public void unlockPart(int nIndex)
    {
        // Indexes outside 0 to 4 are ignored rather than throwing, and hasPart returns false for
        // them.
        if (nIndex >= 5)
        {
            return;
        }
        if (nIndex < 0)
        {
            return;
        }
        parts[nIndex] = true;
    }

    public int getUnlockPartCount()
    {
        int unlocked = 0;
        for (int i = 0; i < 5; ++i)
        {
            if (parts[i])
            {
                ++unlocked;
            }
        }
        return unlocked;
    }

    public bool isUnlocked()
    {
        for (int i = 0; i < 5; ++i)
        {
            if (!parts[i])
            {
                return false;
            }
        }
        return true;
    }

    public bool hasPart(int nIndex)
    {
        if (nIndex >= 5)
        {
            return false;
        }
        if (nIndex < 0)
        {
            return false;
        }
        return parts[nIndex];
    }

    public void initWithJsonObject(JsonObject obj)
    {
        init();
        int[] upgradePricesTemp = obj.GetIntArray("upgradePrices");
        int valueIndex = 0;
        // Copies exactly five prices, so the JSON array needs at least five entries.
        for (int i = 0; i < upgradePrices.Length; ++i)
        {
            upgradePrices[valueIndex] = upgradePricesTemp[i];
            ++valueIndex;
        }
        string[] skinsTemp = obj.GetStringArray("skins");
        for (int i = 0; i < skinsTemp.Length; ++i)
        {
            skins.Add(skinsTemp[i]);
        }
        // The JSON default here is 0, unlike init's 1.
        listIndex = obj.GetInt("listIndex", 0);
        // For listIndex 1, the skin "datsun_blue2" is added if it is missing, without duplicating
        // it.
        if (listIndex == 1)
        {
            bool hasDatsun = false;
            for (int i = 0; i < skins.Count; ++i)
            {
                if (skins[i] == "datsun_blue2")
                {
                    hasDatsun = true;
                }
            }
            if (!hasDatsun)
            {
                skins.Add("datsun_blue2");
            }
        }
        name = obj.GetString("name", string.Empty);
        JsonArray partUnlocked = obj.GetArray("parts");
        valueIndex = 0;
        // Parts are filled by position; more than five entries would run past the array.
        foreach (object item in partUnlocked)
        {
            parts[valueIndex] = (bool)item;
            ++valueIndex;
        }
        JsonObject skinPrices = obj.GetJson("skinPrices");
        foreach (var item in skinPrices)
        {
            // Prices are stored as int, whatever numeric type the JSON held.
            skinPrice[item.Key] = Convert.ToInt32(item.Value);
        }
        int[] upgradesTemp = obj.GetIntArray("upgrades");
        valueIndex = 0;
        // Copies as many entries as the JSON has, starting from slot 0.
        for (int i = 0; i < upgradesTemp.Length; ++i)
        {
            upgrades[i] = upgradesTemp[i];
        }
    }

    public void writeToJson(JsonObject obj)
    {
        obj.Add("upgradePrices", upgradePrices);
        obj.Add("skins", skins);
        obj.Add("listIndex", listIndex);
        obj.Add("name", name);
        obj.Add("parts", parts);
        JsonObject skinPrices= new JsonObject();
        Dictionary<string, object> skinPriceTemp = new Dictionary<string, object>();
        // Each written price is looked up again by skin key and car name through
        // NetOparatePurchaseCommand, so the stored value is not what is saved. Only keys already
        // in skinPrice are written.
        foreach (var item in skinPrice)
        {
            skinPriceTemp[item.Key] = Singleton<NetOparatePurchaseCommand>.Instance.getSkinPrice(item.Key, name)._price;
        }
        foreach (var item in skinPriceTemp)
        {
            skinPrices.Add(item);
        }
        obj.Add("skinPrices", skinPrices);
        obj.Add("upgrades", upgrades);
    }
}
