// On-screen race controls: holds the steering and boost groups and swaps them when the "swapButtons" setting is on.
using UnityEngine;

public class ButtonSettingsController : MonoBehaviour
{
    public CanvasGroup turnElement;
    public CanvasGroup boostElement;

    void Start()
    {
        // CarInputController reads the same setting to swap its steering and boost touch areas.
        if (SettingsManager.Instance.GetStringByName("swapButtons") != "On")
        {
            return;
        }
        Vector3 turnPosition = turnElement.transform.localPosition;
        turnElement.transform.localPosition = boostElement.transform.localPosition;
        boostElement.transform.localPosition = turnPosition;
    }
}
