// Price tag: amount and currency icon, remembering the price shown.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PriceController : MonoBehaviour
{
    public TextMeshProUGUI priceText;
    public Image currencyIcon;

    /// <summary>
    /// Only the number is kept: GetPrice returns the last value passed to UpdatePrice, or 0 before
    /// the first call, whatever the text shows.
    /// </summary>
    private int price;

    public void UpdatePrice(CurrencyManager.CurrencyType currencyType, int newPrice)
    {
        price = newPrice;
        priceText.text = newPrice.ToString();
        currencyIcon.sprite = CurrencyManager.Instance.GetCurrencyIcon(currencyType);
    }

    public int GetPrice()
    {
        return price;
    }
}
