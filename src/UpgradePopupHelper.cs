// Popup content for buying an upgrade or car part: text, icon, the XP the part gives and the car preview.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UpgradePopupHelper : MonoBehaviour
{
    public TextMeshProUGUI descriptionText;
    public Image icon;
    public GameObject xpRoot;
    public TextMeshProUGUI xpText;
    public CarPreviewController carPreview;

    public void SetInfo(string text, Sprite sprite, int unlockXP)
    {
        descriptionText.text = text;
        icon.sprite = sprite;
        // Upgrades pass 0 and show no XP line.
        xpRoot.SetActive(unlockXP > 0);
        xpText.text = "+" + unlockXP + " XP";
    }

    public void SetCar(string carName, int skinID)
    {
        carPreview.UpdateCar(carName, skinID);
    }
}
