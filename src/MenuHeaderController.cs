/*
 * Click handlers for the header buttons, which open menus through MenuStateController. The coin,
 * diamond and key buttons first set the shop's static openState to choose its tab, then open the
 * shop only if CanOpen allows. The profile button clears ProfileData.ProfileToShow before opening.
 * Settings and the ad menu open without a CanOpen check.
 */
using UnityEngine;

public class MenuHeaderController : MonoBehaviour
{
    public void OnSoftCurrency()
    {
        ShopTabController.openState = ShopState.COINS;
        if (MenuStateController.Instance.CanOpen(MenuState.SHOP))
        {
            MenuStateController.Instance.OpenMenu(MenuState.SHOP);
        }
    }

    public void OnHardCurrency()
    {
        ShopTabController.openState = ShopState.DIAMONDS;
        if (MenuStateController.Instance.CanOpen(MenuState.SHOP))
        {
            MenuStateController.Instance.OpenMenu(MenuState.SHOP);
            // The click event is uploaded only when the shop actually opened.
            Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_MainDiamond,adsVedioEntranceAction.EntranceAction_Click);
        }
    }

    public void OnChestUpgrades()
    {
        ShopTabController.openState = ShopState.KEYS;
        if (MenuStateController.Instance.CanOpen(MenuState.SHOP))
        {
            MenuStateController.Instance.OpenMenu(MenuState.SHOP);
        }
    }

    public void OnProfile()
    {
        ProfileData.ProfileToShow = null;
        if (MenuStateController.Instance.CanOpen(MenuState.PROFILE))
        {
            MenuStateController.Instance.OpenMenu(MenuState.PROFILE);
        }
    }

    public void OnSetting()
    {
        MenuStateController.Instance.OpenMenu(MenuState.OPTIONS);
    }

    public void OnOpenAD()
    {
        MenuStateController.Instance.OpenMenu(MenuState.AD);
    }
}
