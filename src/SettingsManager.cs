using UnityEngine;
using System.Collections.Generic;

public class SettingsManager : UnityEngine.MonoBehaviour
{

	public static SettingsManager Instance { get; private set; }

	public List<Setting> settings;

	static Resolution nativeResolution;

	[System.Serializable]
	public class Setting
	{
		public string name;
		public string defaultValue;
		public List<string> values = new List<string>();

		public static event System.Action<string> OnSettingChanged;

		public string GetValue()
		{
			if(null != CloudPlayerPrefs.Instance)
				return CloudPlayerPrefs.Instance.GetString("setting" + name, defaultValue);
			return defaultValue;
		}

		public void SetValue(object val)
		{
			string valueStr = val.ToString();
			if(values.Contains(valueStr) || values.Count == 0){
				bool changed = GetValue() != valueStr;
				CloudPlayerPrefs.Instance.SetString("setting" + name, valueStr);
				if(changed && OnSettingChanged != null){
					OnSettingChanged(name);
				}

			}else{
				Debug.LogError("Trying to put value '" + valueStr + "' to setting '" + name + "' and it does not exist in list");
			}
		}

		public int GetInt()
		{
			int val = 0;
			int.TryParse(GetValue(), out val);
			return val;
		}

		public float GetFloat()
		{
			float val = 0;
			float.TryParse(GetValue().Replace(",", "."), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out val);
			return val;
		}
	}

	void Awake()
	{
		if(Instance == null){
			Instance = this;

			if(nativeResolution.width == 0){
				nativeResolution = Screen.currentResolution;
			}
			
			QualitySettings.vSyncCount = 1;
			Application.targetFrameRate = 60;
			
			Debug.Log("Native resolution " + nativeResolution.width + "x" + nativeResolution.height + (Screen.fullScreen ? " fullscreen" : " windowed"));

			FindResolutions();

			LoadSettings();
		}
	}

	void FindResolutions()
	{
		int[] windowsHeights = new int[]{360, 480, 720, 1080};
		List<string> res = new List<string>();
		foreach (var height in windowsHeights){
			if(nativeResolution.height <= height){
				break;
			}
			if(nativeResolution.height > height){
				res.Add(height + "p");
			}
		}
		res.Add("Native");
		Find("resolution").values = res;

		if(nativeResolution.height < 720){
			Find("resolution").defaultValue = res[res.Count-1];
		}else if(nativeResolution.height == 720){
			Find("resolution").defaultValue = "Native";
		}else{
			Find("resolution").defaultValue = "Native";
		}
	}

	void SetResolution()
	{
		var res = ParseResolution();
		Debug.Log("Set resolution " + res.width + "x" + res.height + (Screen.fullScreen ? " fullscreen" : " windowed"));
		#if UNITY_WEBGL
		return;
		#else
		Screen.SetResolution(res.width, res.height, Screen.fullScreen);
		#endif
	}

	public Resolution ParseResolution()
	{
		var res = new Resolution();
		int height;

		if(int.TryParse(GetStringByName("resolution").Replace("p", string.Empty), out height)){
			res.height = height;
		}else{
			res.height = nativeResolution.height;
		}

		if(res.height > nativeResolution.height){
			res.height = nativeResolution.height;
		}

		float ratio = (float)Screen.width / (float)Screen.height;
		res.width = (int)(res.height * ratio);

		return res;
	}

	public void LoadSettings()
	{
		SetResolution();
	}

	public Setting Find(string name)
	{
		foreach (var item in settings) {
			if(item.name == name){
				return item;
			}
		}
		return null;  
	}

	public string GetStringByName(string name)
	{
		var setting = Find(name);
		if(setting != null){
			return setting.GetValue();
		}
		return string.Empty;
	}

	public float GetFloatByName(string name)
	{
		var setting = Find(name);
		if(setting != null){
			return setting.GetFloat();
		}
		return 0;
	}

	public int GetIntByName(string name)
	{
		var setting = Find(name);
		if(setting != null){
			return setting.GetInt();
		}
		return 0;
	}
}
