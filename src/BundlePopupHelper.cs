// Popup content for a purchased bundle: message, coin amount and diamond amount.
using TMPro;
using UnityEngine;

public class BundlePopupHelper : MonoBehaviour
{
    public TextMeshProUGUI messageText;
    public TextMeshProUGUI coinsText;
    public TextMeshProUGUI diamondsText;

    public void SetInfo(string message, string coins, string diamonds)
    {
        messageText.text = message;
        coinsText.text = coins;
        diamondsText.text = diamonds;
    }
}
