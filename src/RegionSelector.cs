/*
 * Picks a server region code. AvailableRegions reads the list from CloudPlayerPrefs "Regions" once
 * and caches it, falling back to as, eu and us. ClosestRegion lives in PlayerPrefs under
 * savedRegion and defaults to a guess from the system language. After each backend login the
 * region is requested from the server, saved when it changes, and the request is retried every
 * second on a bad response.
 */
using UnityEngine;

using System.Linq;
using System.Text;
using SimpleJson;

public class RegionSelector : MonoBehaviour {
	public static string[] AvailableRegions {
		get {
			// A missing or empty list is never cached, so the config is read again on every access
			// until it supplies regions.
			if (_readAvailableRegions == null) {
				var config = CloudPlayerPrefs.SharedInstance.GetJson("Regions");
				var regions = config.GetArray("Regions");

				if (regions == null || regions.Count == 0) {
					return _defaultAvailableRegions;
				}

				_readAvailableRegions = new string[regions.Count];
				for (int i = 0; i < regions.Count; i++) {
					var value = regions[i].ToString();
					_readAvailableRegions[i] = value;
				}
			}

			if (_readAvailableRegions != null) {
				return _readAvailableRegions;
			}

			return _defaultAvailableRegions;
		}
	}

	public static string ClosestRegion {
		get {
			// The language-based default is computed on every read, even when a region is already
			// saved.
			return PlayerPrefs.GetString ("savedRegion", GetRegionFromLanguage ()); // getting from language is just for first run
		}
		private set {
			PlayerPrefs.SetString ("savedRegion", value);
		}
	}

	void Awake()
	{
		Backend.OnLogin += OnBackendLogin;
	}

	void OnDestroy()
	{
		Backend.OnLogin -= OnBackendLogin;
	}

	void OnBackendLogin(bool success)
	{
		GetRegion ();
	}

	void GetRegion ()
	{
		HttpHelper.Instance.Request (Backend.Instance.ServerUrl+"/region", null, null, HandleServerResponse);
	}

	void HandleServerResponse(WebRequest req)
	{
		var responseJSON = MyExtensions.ToJson (req.ResponseText);
		// The response must parse, have status "ok" and contain a region; anything else schedules
		// a retry.
		if (responseJSON != null && responseJSON.GetString ("status",string.Empty) == "ok" && responseJSON.ContainsKey ("region")) {
			var newRegion = responseJSON.GetString("region", string.Empty);
			if (newRegion != ClosestRegion) {
				// ClosestRegion is still the old value here, so the log shows old then new.
				Debug.Log ("Fetched new region from backend: " + ClosestRegion + " -> " + newRegion);
				ClosestRegion = newRegion;
			}
		} else {
			// Retries by method name one second later, with no limit on attempts.
			Invoke ("GetRegion", 1);
		}
	}

	public static string GetRegionFromLanguage()
	{
		// European languages map to eu, Chinese variants to cn and several East and Southeast
		// Asian languages to as; anything else, including English, maps to us.
		switch (Application.systemLanguage) {
			case SystemLanguage.Afrikaans:
			case SystemLanguage.Arabic:
			case SystemLanguage.Basque:
			case SystemLanguage.Belarusian:
			case SystemLanguage.Bulgarian:
			case SystemLanguage.Catalan:
			case SystemLanguage.Czech:
			case SystemLanguage.Danish:
			case SystemLanguage.Dutch:
			case SystemLanguage.Estonian:
			case SystemLanguage.Faroese:
			case SystemLanguage.Finnish:
			case SystemLanguage.French:
			case SystemLanguage.German:
			case SystemLanguage.Greek:
			case SystemLanguage.Hebrew:
			case SystemLanguage.Hungarian:
			case SystemLanguage.Icelandic:
			case SystemLanguage.Italian:
			case SystemLanguage.Latvian:
			case SystemLanguage.Lithuanian:
			case SystemLanguage.Norwegian:
			case SystemLanguage.Polish:
			case SystemLanguage.Portuguese:
			case SystemLanguage.Romanian:
			case SystemLanguage.Russian:
			case SystemLanguage.SerboCroatian:
			case SystemLanguage.Slovak:
			case SystemLanguage.Slovenian:
			case SystemLanguage.Spanish:
			case SystemLanguage.Swedish:
			case SystemLanguage.Turkish:
			case SystemLanguage.Ukrainian:
				return "eu";
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified:
			case SystemLanguage.ChineseTraditional:
				return "cn";
			case SystemLanguage.Indonesian:
			case SystemLanguage.Japanese:
			case SystemLanguage.Korean:
			case SystemLanguage.Thai:
			case SystemLanguage.Vietnamese:
				return "as";
			default:
				return "us";
		}
	}

    /// <summary>
    /// Used whenever the cloud config has no Regions entries.
    /// </summary>
    private static string[] _defaultAvailableRegions = new string[] {"as", "eu", "us"};
	private static string[] _readAvailableRegions = null;
}
