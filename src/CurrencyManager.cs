// Player currencies: balances from the latest economy reply, affordability checks and the currency icons.
using UnityEngine;

public class CurrencyManager : SingletonMono<CurrencyManager>
{
    /// <summary>
    /// SOFT is read from the economy's coins and HARD from its diamonds.
    /// </summary>
    public enum CurrencyType
    {
        SOFT,
        HARD
    }

    /// <summary>
    /// Each currency has two sprites, the icon and the sprite, and each pair has its own getter.
    /// </summary>
    public Sprite softCurrencyIcon;
    public Sprite hardCurrencyIcon;
    public Sprite softCurrencySprite;
    public Sprite hardCurrencySprite;

    public int GetCurrencyAmount(CurrencyType type)
    {
        // Any value other than SOFT reads diamonds; both are 0 until an economy reply has been
        // applied.
        return type == CurrencyType.SOFT ? EconomyHelper.Coins : EconomyHelper.Diamonds;
    }

    public bool CanPurchase(CurrencyType type, int price)
    {
        // An exact balance is enough: 100 coins cover a price of 100.
        return GetCurrencyAmount(type) >= price;
    }

    public Sprite GetCurrencyIcon(CurrencyType type)
    {
        return type == CurrencyType.SOFT ? softCurrencyIcon : hardCurrencyIcon;
    }

    public Sprite GetCurrencySprite(CurrencyType type)
    {
        return type == CurrencyType.SOFT ? softCurrencySprite : hardCurrencySprite;
    }
}
