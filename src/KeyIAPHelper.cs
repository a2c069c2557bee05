/*
 * Shows the timed key-conversion reward as minutes, read from cloud prefs with 60 as the default,
 * each time the object is enabled.
 */
using UnityEngine;
using TMPro;

public class KeyIAPHelper : MonoBehaviour
{
    public TextMeshProUGUI text;

    void OnEnable()
    {
        text.text = CloudPlayerPrefs.SharedInstance.GetInt("keyConversionTimed_reward", 60).ToString() + " min";
    }
}
