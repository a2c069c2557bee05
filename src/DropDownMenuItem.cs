// One entry of MyDropDown: value, localized label and check mark; a click raises onClick.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DropDownMenuItem : MonoBehaviour
{
    public TextMeshProUGUI label;
    public GameObject checkMark;
    public Button button;

    /// <summary>
    /// Hidden from the Inspector; SetInfo fills it.
    /// </summary>
    [HideInInspector]
    public string value;

    public event Action onClick;

    void Awake()
    {
        // The listener added here is removed in OnDestroy, and a missing button is skipped both
        // times.
        if (null != button)
            button.onClick.AddListener(OnClick);
    }

    void OnDestroy()
    {
        if (null != button)
            button.onClick.RemoveListener(OnClick);
    }

    public void SetInfo(string itemValue, string text, bool selected)
    {
        value = itemValue;
        label.text = text;
        // The check mark shows only for the selected entry.
        checkMark.SetActive(selected);
    }

    public void OnClick()
    {
        // With no subscriber, a click does nothing.
        if (onClick != null)
        {
            onClick();
        }
    }
}
