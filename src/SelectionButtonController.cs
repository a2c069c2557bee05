/*
 * Builds one button for each allowed value of a SettingsManager setting, marks the stored value as
 * selected, and writes the new value back when a button is clicked. Awake looks up the setting by
 * settingsKey and then creates the buttons, so settingsKey must already be set by then. The
 * buttons list is filled in the same order as setting.values, and the click handler and
 * UpdateButtons both depend on that to turn the selected GameObject back into a value.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;
using static SettingsManager;


public class SelectionButtonController : MonoBehaviour
{
	public GameObject buttonPrefab;
	public Transform buttonRoot;
	public TextMeshProUGUI titleLabel;

    public string title             = string.Empty;
    public string settingsKey      = string.Empty;

    private GameObject selected;
    private Setting setting;

    List<GameObject> buttons = new List<GameObject>();

    public event Action onSelectionChanged;

    void Awake()
    {
        setting = SettingsManager.Instance.Find(settingsKey);
        CreateButtons();
    }

    public void OnEnable()
    {
        UpdateButtons();
    }

    void CreateButtons ()
	{
		string value = setting.GetValue ();

        for (int x = 0; x < setting.values.Count; ++x)
        {
            GameObject newButton = Instantiate(buttonPrefab);
            newButton.transform.SetParent(buttonRoot, false);
            newButton.GetComponentInChildren<TextMeshProUGUI>().text = GetHumanText(setting.values[x]);
            // The lambda captures this iteration's newButton, so each button selects itself. The
            // UI is refreshed before the setting is stored, and listeners run last.
            newButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                selected = newButton;
                // The button's position in the list is its value's position in setting.values.
                string newSetting = setting.values[buttons.IndexOf(selected)];
                titleLabel.text = I2.Loc.ScriptLocalization.Get(title) + ": " + GetHumanText(newSetting);
                UpdateButtons();
                setting.SetValue(newSetting);

				if (settingsKey == "language")
				{
					PromotionUtil.Instance.ChangeLanguage(newSetting);
				}
				if (onSelectionChanged != null)
					onSelectionChanged();

				NewsHelper.Instance.Fetch();
            });
            buttons.Add(newButton);
        }

        // A stored value that is not in the list gives IndexOf -1, so the last button is chosen
        // instead; for example, with three values it is index 2.
        int index = Mathf.Min(setting.values.IndexOf(value), buttons.Count - 1);
        if (index < 0)
        {
            index = buttons.Count - 1;
        }
        selected = buttons[index];

        UpdateButtons();
    }

    /// <summary>
    /// Turns a value code into display text. Language codes map to native names, and any other
    /// value is returned unchanged.
    /// </summary>
    string GetHumanText(string val)
    {
        if (setting.name == "profilePicture" && val == "Social")
        {
            return "Google";
        }

        if (val == "en")
            return "English";
        if (val == "pt-BR")
            return "Português";
        if (val == "fr")
            return "français";
        if (val == "de")
            return "Deutsche";
        if (val == "nl")
            return "Nederlands";
        if (val == "it")
            return "italiano";
        if (val == "es")
            return "Español";
        if (val == "zh")
            return "简体中文";
        if (val == "ja")
            return "日本語";
        if (val == "ko")
            return "한국어";
        if (val == "ru")
            return "русский";
        if (val == "th")
            return "ไทย";
        if (val == "id")
            return "Bahasa indonesia";
        // Arabic goes through ApplyRTLfix so it displays right to left correctly.
        if (val == "ar")
            return I2.Loc.LocalizationManager.ApplyRTLfix("العربية");
        return val;
    }

	/// <summary>
	/// Recomputes the title from the selected value. It makes the selected button non-interactable
	/// and in its inactive state, and returns every other button to normal.
	/// </summary>
	public void UpdateButtons()
	{
        titleLabel.text = I2.Loc.ScriptLocalization.Get(title) + ": " + GetHumanText(setting.values[buttons.IndexOf(selected)]);
        for (int x = 0; x < buttons.Count; ++x)
        {
            bool isSelected = selected == buttons[x];
			buttons[x].GetComponent<Button> ().interactable = !isSelected;

            ButtonHelper helper = buttons[x].GetComponent<ButtonHelper>();
            helper.SetTargetState(isSelected ? helper.inactiveState : helper.normalState, 1f);
            helper.Animate(1f);
        }
    }
}
