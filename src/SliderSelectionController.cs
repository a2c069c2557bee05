/*
 * Binds a UI slider to the setting found by playerPrefsKey. OnEnable loads the stored value into
 * the slider and calls OnValueUpdate. OnValueUpdate writes the value back, formats the title label
 * by type and raises OnValueChanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary> Настройка слайдера.</summary>
public class SliderSelectionController: MonoBehaviour
{
	public enum SliderValueType
	{
		FLOAT = 0,
		INT = 1,
		PERCENT = 2,
		LIST = 3,
	}

	public SliderValueType type = SliderValueType.INT;
	public TextMeshProUGUI optionsTitle;
	public Slider slider;
	public List<string> valueList = new List<string> ();
	public string playerPrefsKey = string.Empty;
	public string title = string.Empty;
	public string suffix = string.Empty;
	public Action<float> OnValueChanged;

	public void OnEnable()
	{
		// Читаем сохранения
		slider.value = SettingsManager.Instance.Find(playerPrefsKey).GetFloat();
		OnValueUpdate();
	}

	public void OnValueUpdate()
	{
		// Сохраняем опцию
		SettingsManager.Instance.Find(playerPrefsKey).SetValue(slider.value);

		string resultStr = string.Empty;
		if(SliderValueType.FLOAT == type)
		{
			resultStr = slider.value.ToString();
		}
		else if(SliderValueType.INT == type)
		{
			resultStr = ((int)slider.value).ToString();
		}
		else if(SliderValueType.PERCENT == type)
		{
			// PERCENT multiplies by 100 and truncates, so 0.456 shows 45.
			resultStr = ((int)(slider.value * 100)).ToString();
		}
		else if(SliderValueType.LIST == type)
		{
			// LIST splits the range into equal steps. With min 0, max 3 and three entries the step
			// is 1, so 1.5 picks entry 1, and 3 gives 3, which is clamped to entry 2.
			float range = slider.maxValue - slider.minValue;
			float valueStep = range / valueList.Count;
			int selectItem = (int) ((slider.value ) / valueStep);
			resultStr = I2.Loc.ScriptLocalization.Get (valueList[Mathf.Clamp(selectItem, 0, valueList.Count - 1)]);
        }

		optionsTitle.text = I2.Loc.ScriptLocalization.Get(title) + ": " + resultStr + suffix;

		if (OnValueChanged != null)
			OnValueChanged (slider.value);
	}
}
