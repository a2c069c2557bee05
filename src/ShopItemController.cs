// One item of the shop's pages. A store pack (an InappItemHelper on the item) shows the store's price and its "<itemId>_reward";
// a trade of diamonds for coins or chest keys shows the shared config's "<itemId>_price" in diamonds and runs the economy's "conversion" command.
using I2.Loc;
using SimpleJson;
using TMPro;
using UnityEngine;

public class ShopItemController : MonoBehaviour
{
    public string itemId;
    public TextMeshProUGUI priceText;
    public TextMeshProUGUI rewardText;

    InappItemHelper StoreItem
    {
        get { return GetComponent<InappItemHelper>(); }
    }

    void OnEnable()
    {
        rewardText.text = InappHelper.Instance.GetReward(itemId, 0).ToString();
        priceText.text = StoreItem != null ? InappHelper.Instance.GetProductPrice(itemId) : InappHelper.Instance.GetPrice(itemId, 0).ToString();
    }

    public void OnBuy()
    {
        if (StoreItem != null)
        {
            StoreItem.TryPurchase();
            return;
        }
        int price = InappHelper.Instance.GetPrice(itemId, 0);
        PopupController.Instance.ShowShopPurchase(price, rewardText.text, ScriptLocalization.Get("CONFIRM_PURCHASE"), ScriptLocalization.Get(itemId),
            null, CurrencyManager.Instance.GetCurrencyIcon(CurrencyManager.CurrencyType.HARD), ok =>
            {
                if (!ok)
                {
                    return;
                }
                if (CurrencyManager.Instance.CanPurchase(CurrencyManager.CurrencyType.HARD, price))
                {
                    Convert();
                }
                else
                {
                    // The shop is already open: yes goes to its diamonds tab.
                    PopupController.Instance.ConfirmationPopup(ScriptLocalization.Get("OUT_OF_DIAMONDS"), ScriptLocalization.Get("GO_SHOP_DIAMONDS"), shopOk =>
                    {
                        if (shopOk)
                        {
                            ShopTabController tabs = GetComponentInParent<ShopMenuController>().shopTabController;
                            int tab = tabs.GetButtonIndex(ShopState.DIAMONDS);
                            tabs.OnTabButton(tabs.tabButtons[tab].rectTransform, tab);
                        }
                    }, true);
                }
            });
    }

    void Convert()
    {
        EconomyHelper.Send("conversion", new JsonObject { { "type", itemId } }, result =>
        {
            if (result.success)
            {
                SoundManager.Instance.PlaySound("PURCHASE");
                // The reply's economy carries the message of what was received.
                PopupController.Instance.CheckMessages();
            }
            else
            {
                PopupController.Instance.ShowPlainText(ScriptLocalization.Get("ERROR"), ScriptLocalization.Get("ERROR_GENERIC"), null, true, true);
            }
        });
    }
}
