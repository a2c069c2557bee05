/*
 * Controls the shop menu. On enable it shows or hides the special-offer panel and tab based on
 * ActivityManager and refreshes the free-diamond video section. After a finished video,
 * OnFreeVideoCompleted requests diamonds through EconomyHelper. The callback logs an economy event
 * and refreshes the remaining count.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopMenuController : BaseMenuController {

    public TextMeshProUGUI rewardLabel;
    public ScrollSnap scrollSnap;
    public TextMeshProUGUI remainingText;
    public Transform remainingContainer;
    public GameObject openRoot;
    public GameObject closedRoot;
    public GameObject unlimitedKeys;
    public ShopTabController shopTabController;
    public ShopSpecialOfferController specialOfferController;
    public GameObject specialOfferTab;

    public void Awake()
    {

    }

    public void OnEnable()
    {
        SetSpecialOfferMenu(SingletonMono<ActivityManager>.Instance.IsSpecialOfferShow());
        UpdateRemaining();
    }

    public void OnFreeVideoCompleted()
    {
        EconomyHelper.FreeDiamonds(OnDiamondsReceived);
    }

    public void OnDiamondsReceived(Backend.JsonResponse json)
    {
        // The reward amount in the event comes from the cloud pref and falls back to 5 when it is
        // unset.
        int value = CloudPlayerPrefs.SharedInstance.GetInt("videoReward", 5);
        Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.Economy, InfocEconomy.GetEconomyInfocDatas(2, value, string.Empty, 0, "freeDiamonds", 8));
        UpdateRemaining();
    }

    void SetSpecialOfferMenu(bool b)
    {
        specialOfferController.gameObject.SetActive(b);
        specialOfferTab.gameObject.SetActive(b);
    }

    /// <summary>
    /// A remaining count above zero shows the open root and the reward text, and anything else
    /// shows the closed root. The count fills the {0} slot of the localized REMAINING format.
    /// </summary>
    public void UpdateRemaining()
    {
        int remaining = EconomyHelper.GetFreeDiamonds().getValue();
        bool enabled = remaining > 0;
        openRoot.SetActive(enabled);
        closedRoot.SetActive(!enabled);
        if (enabled)
        {
            string keyText = string.Format(I2.Loc.ScriptLocalization.Get("REMAINING"), remaining);
            remainingText.text = keyText;
            rewardLabel.text = CloudPlayerPrefs.SharedInstance.GetInt("videoReward", 0).ToString();
        }

        // remainingContainer may be left unassigned, so it is toggled only when present.
        if (remainingContainer != null)
        {
            remainingContainer.gameObject.SetActive(enabled);
        }
    }

}
