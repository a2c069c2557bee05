/*
 * A dropdown that creates one item per key, labels each through localization, and reports the
 * chosen key through onValueChanged. Clicking an item updates the check marks, stores the key and
 * toggles the panel through OnClick.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using I2.Loc;


public class MyDropDown : MonoBehaviour
{
	public TextMeshProUGUI selectedText;
	public GameObject dropDownPanel;
	public GameObject dropDownItemPrefab;

	private bool panelOpen = false;

	[HideInInspector]
	public System.Action<string> onValueChanged;

	private List<DropDownMenuItem> items = new List<DropDownMenuItem>();
	string selected = string.Empty;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void CreateItems(string[] newItems, string selected)
	{
		// The stored selection is upper-cased for the label, but the check marks compare the raw
		// selected argument with each key, so those must match exactly.
		this.selected = selected.ToUpper();

		for (int i = 0; i < items.Count; i++)
		{
			Destroy(items[i].gameObject);
		}
		items.Clear();

		for (int i = 0; i < newItems.Length; i++)
		{
			GameObject go = Instantiate<GameObject>(dropDownItemPrefab);
			go.transform.SetParent(dropDownPanel.transform, false);

			DropDownMenuItem di = go.GetComponent<DropDownMenuItem>();
			di.SetInfo(newItems[i], ScriptLocalization.Get(newItems[i]), selected == newItems[i]);
			di.onClick += () =>
			{
				SelectItem(di.value);
			};

			items.Add(di);
		}

		selectedText.text = ScriptLocalization.Get(this.selected);
	}

	public void SelectItem(string item)
	{
		for (int i = 0; i < items.Count; i++)
		{
			items[i].checkMark.SetActive(item == items[i].value);
		}

		selected = item;
		OnClick();
		if (onValueChanged != null) onValueChanged(selected);
	}

	public void OnClick()
	{
		// OnClick flips the panel rather than setting it, so SelectItem closes the panel only
		// because it was open when the item was clicked.
		panelOpen = !panelOpen;
		dropDownPanel.SetActive(panelOpen);
		selectedText.text = ScriptLocalization.Get(selected);
	}
}
