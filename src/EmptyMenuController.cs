/*
 * Menu with no content of its own: the back button does nothing, and each frame only runs the base
 * update.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmptyMenuController : BaseMenuController {
    public void OnEnable() {
        
    }

    public override void OnBackButton() {
        
    }

    public void Update() {
        base.Update();
    }
}
