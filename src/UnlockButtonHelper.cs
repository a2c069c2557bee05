// Button for one car part on the unlock screen: part icon, price, and an owned mark once bought.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UnlockButtonHelper : MonoBehaviour
{
    public CarManager.CarPart partType;
    // Parts are bought with diamonds.
    public CurrencyManager.CurrencyType currencyType = CurrencyManager.CurrencyType.HARD;
    public Image icon;
    public TextMeshProUGUI priceText;
    public Image currencyIcon;
    public GameObject priceRoot;
    public GameObject ownedMark;
    public Button button;

    [HideInInspector]
    public int cost;

    void Awake()
    {
        if (null != button)
            button.onClick.AddListener(OnButton);
    }

    void OnDestroy()
    {
        if (null != button)
            button.onClick.RemoveListener(OnButton);
    }

    public void Set(bool owned, int price)
    {
        cost = price;
        priceText.text = price.ToString();
        currencyIcon.sprite = CurrencyManager.Instance.GetCurrencyIcon(currencyType);
        priceRoot.SetActive(!owned);
        ownedMark.SetActive(owned);
        button.interactable = !owned;
    }

    private void OnButton()
    {
        GetComponentInParent<CarUnlockMenuController>().OnPartButton(gameObject);
    }
}
