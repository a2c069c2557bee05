/*
 * Menu whose back button returns to the multiplayer menu state.
 */
using UnityEngine;

public class ChestUpgradeMenuController : BaseMenuController
{
    public override void OnBackButton()
    {
        MenuStateController.Instance.OpenMenu(MenuState.MULTI);
    }
}
