// Popup content for received currency: message, amount and the currency's picture.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CurrencyPopupHelper : MonoBehaviour
{
    public TextMeshProUGUI messageText;
    public TextMeshProUGUI amountText;
    public Image currencyImage;

    public void SetInfo(string message, string amount, CurrencyManager.CurrencyType currencyType)
    {
        messageText.text = message;
        amountText.text = amount;
        currencyImage.sprite = CurrencyManager.Instance.GetCurrencySprite(currencyType);
    }
}
