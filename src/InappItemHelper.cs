// Shop button for one store product: buys it through InappHelper.
using UnityEngine;

public class InappItemHelper : MonoBehaviour
{
    public string itemId;

    public void TryPurchase()
    {
        if (InappHelper.Instance != null && !string.IsNullOrEmpty(itemId))
        {
            InappHelper.Instance.TryPurchase(itemId);
        }
    }
}
