// Popup content for a shop purchase: description, reward and the item and currency icons.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopPopupContent : MonoBehaviour
{
    public TextMeshProUGUI descriptionText;
    public TextMeshProUGUI rewardText;
    public Image itemIcon;
    public Image currencyIcon;

    public void SetInfo(string description, string reward, Sprite item, Sprite currency)
    {
        descriptionText.text = description;
        rewardText.text = reward;
        itemIcon.sprite = item;
        currencyIcon.sprite = currency;
    }
}
