// Player currencies: balances from the latest economy reply, affordability checks and the currency icons.
using UnityEngine;

public class CurrencyManager : MonoBehaviour
{
    public enum CurrencyType
    {
        SOFT,
        HARD
    }

    static CurrencyManager _instance;

    public Sprite softCurrencyIcon;
    public Sprite hardCurrencyIcon;
    public Sprite softCurrencySprite;
    public Sprite hardCurrencySprite;

    public static CurrencyManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("CurrencyManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<CurrencyManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    public int GetCurrencyAmount(CurrencyType type)
    {
        return type == CurrencyType.SOFT ? EconomyHelper.Coins : EconomyHelper.Diamonds;
    }

    public bool CanPurchase(CurrencyType type, int price)
    {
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
