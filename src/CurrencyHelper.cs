/*
 * Keeps a label in sync with the amount of one currency type. It refreshes on enable, on economy
 * changes and on non-shared cloud loads.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CurrencyHelper : MonoBehaviour
{
	public CurrencyManager.CurrencyType type;
	public Image currencyIcon;
	public TextMeshProUGUI currencyText;

	void OnEnable()
	{
		UpdateAmount();
	}

	void Awake()
	{
		// Subscribed in Awake and removed in OnDestroy, so the label still updates while the
		// object is disabled.
		EconomyHelper.OnEconomyChanged += OnCurrencyChanged;
		CloudPlayerPrefs.OnLoaded += OnCloudLoad;
	}

	void OnDestroy()
	{
		EconomyHelper.OnEconomyChanged -= OnCurrencyChanged;
		CloudPlayerPrefs.OnLoaded -= OnCloudLoad;
	}

	void OnCloudLoad(CloudPlayerPrefs prefs)
	{
		if (!prefs.IsShared)
		{
			UpdateAmount();
		}
	}

	public void UpdateAmount()
	{
		currencyText.text = CurrencyManager.Instance.GetCurrencyAmount(type).ToString();
	}

	void OnCurrencyChanged()
	{
		UpdateAmount();
	}
}
