// One upgrade slot of the upgrade screen: level reached, soft-currency price and the buy button.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeItemController : MonoBehaviour
{
    public CarUpgradeManager.UpgradeType upgradeType;
    public PriceController priceController;
    public TextMeshProUGUI levelText;
    public Image levelBar;
    public GameObject maxedLabel;
    public Button buyButton;

    void Awake()
    {
        if (null != buyButton)
            buyButton.onClick.AddListener(OnBuyButton);
    }

    void OnDestroy()
    {
        if (null != buyButton)
            buyButton.onClick.RemoveListener(OnBuyButton);
    }

    public void SetInfo(CarInfo car, int price, bool canBuy)
    {
        CarUpgradeManager.UpgradeData data = CarUpgradeManager.Instance.GetUpgradeData(car, upgradeType);
        levelText.text = data.count + "/" + data.countTotal;
        levelBar.fillAmount = data.countTotal > 0 ? (float)data.count / data.countTotal : 0f;
        priceController.UpdatePrice(CurrencyManager.CurrencyType.SOFT, price);
        // A fully upgraded slot hides its price and cannot be bought.
        priceController.gameObject.SetActive(canBuy);
        maxedLabel.SetActive(!canBuy);
        buyButton.interactable = canBuy;
    }

    private void OnBuyButton()
    {
        GetComponentInParent<UpgradeMenuController>().OnBuyUpgrade(gameObject);
    }
}
