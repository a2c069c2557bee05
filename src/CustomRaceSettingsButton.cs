/*
 * Holds a settings button's text, lap count and level image references for other code to fill.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CustomRaceSettingsButton : MonoBehaviour {
    public TextMeshProUGUI settingsText;
    public TextMeshProUGUI lapCount;
    public Image levelImage;
}
