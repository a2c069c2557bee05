/*
 * Each frame, locks a UI button and shows a connecting indicator until the required room and
 * backend login conditions hold; Disable fixes that state once and stops the per-frame checks.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlineMenuItem : MonoBehaviour {
    public GameObject connectingIndicator;
    private Button button;
    /// <summary>
    /// Setting a flag to false drops that condition from the check in Update.
    /// </summary>
    public bool RequirePhoton = true, RequireBackend = true;

    public OnlineMenuItem() {}

    private void Awake() {
        this.button = GetComponent<Button>();
    }

    private void Update() {
        var setInteractable = true;
        if ((RequirePhoton && !MultiplayerHelper.IsInRoom) ||
            (RequireBackend && !Backend.HasLoggedIn)) {
            setInteractable = false;
        }

        if (button != null)
            button.interactable = setInteractable;
        if (connectingIndicator != null)
            connectingIndicator.SetActive(!setInteractable);
    }

    public void Disable(bool setActive = true) {
        if (button != null)
            button.interactable = setActive;
        if (connectingIndicator != null)
            connectingIndicator.SetActive(!setActive);
        // Turning the component off stops Update, which would otherwise overwrite this state on
        // the next frame.
        this.enabled = false;
    }
}
