/*
 * Runs the options screen. SelectTab shows one of five tab roots at a time and greys the other
 * top-bar labels. The sound and music sliders feed their managers, and a language setting is tied
 * to the I2 localization language. Enabling the screen syncs the language setting from the stored
 * I2 language and opens the general tab; disabling it saves cloud prefs and calls LoadSettings.
 * The about tab swaps between a menu view and a data-management view, and a develop tab edits a
 * server address, another car's mass and an unlock-all-levels flag kept in SystemSafety.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;

public class OptionsController : BaseMenuController
{
	public Transform topBar;
	public Transform topBarBack;
	public GameObject generalRoot;
	public GameObject graphicsRoot;
	public GameObject audioRoot;
	public GameObject aboutRoot;
	public GameObject developRoot;

	public GameObject TabButtonAbout;

	public GameObject developOption;
	public GameObject aboutDatabButton;
	public GameObject aboutMenu;
	public GameObject aboutData;
	public InputField IpInput;
	public InputField massInput;
	public Text IpText = null;
	public Text UnlockLevelText = null;
	public SelectionButtonController languageSelect;
	public TabController tabController;
	public SliderSelectionController soundSlider;
	public SliderSelectionController musicSlider;

	private bool _unlockAllLevel;

	public void Awake()
	{
		// These subscriptions are undone in OnDestroy. The develop option shows only when
		// GameConfig.DevelopOption is set and the object is assigned.
		languageSelect.onSelectionChanged += OnLanguageChange;
		soundSlider.OnValueChanged += OnSoundVolumeChange;
		musicSlider.OnValueChanged += OnMusicVolumeChange;

		if (null != developOption)
		{
			developOption.SetActive(GameConfig.DevelopOption);
		}
	}

	public void OnDestroy()
	{
		languageSelect.onSelectionChanged -= OnLanguageChange;
		soundSlider.OnValueChanged -= OnSoundVolumeChange;
		musicSlider.OnValueChanged -= OnMusicVolumeChange;
	}

	public void OnEnable()
	{
		ShowTopBar(true);

		Debug.Log("[OptionsController] OnEnable  checkIfGDPRAgreedPolicyUpdates():" + CMPGDPRUtilsHelp.checkIfGDPRAgreedPolicyUpdates());
		Debug.Log("[OptionsController] OnEnable  checkIfGDPRAgreedAdStayInformed():" + CMPGDPRUtilsHelp.checkIfGDPRAgreedAdStayInformed());

		// The data-management button appears only where the GDPR helper reports an enforced
		// country.
		aboutDatabButton.gameObject.SetActive(CMPGDPRUtilsHelp.checkIsGDPREnforcedCountry());

		UpdateDefaultLanguage();

		OnGeneralButton();
	}

	public void UpdateDefaultLanguage()
	{
		// Reads the language name I2 stored under "I2 Language", defaulting to English, and turns
		// it into a code. The selector's setting then holds the code form, which OnLanguageChange
		// turns back into a name.
		string reallanguage = PlayerPrefs.GetString("I2 Language", "English");
		string shortcutlanguage = LocalizationManager.GetLanguageCode(reallanguage);
		Debug.Log("i2 language: " + reallanguage + " : " + shortcutlanguage);

		SettingsManager.Setting s = SettingsManager.Instance.Find(languageSelect.settingsKey);
		s.SetValue(shortcutlanguage);
	}

	public void OnSoundVolumeChange(float volume)
	{
		SoundManager.Instance.SetVolume(volume);
	}

	public void OnMusicVolumeChange(float volume)
	{
		MusicManager.Instance.SetVolume(volume);
	}

	public void OnDisable()
	{
		// Leaving the screen by any route saves cloud prefs and then calls LoadSettings.
		CloudPlayerPrefs.Instance.Save();
		SettingsManager.Instance.LoadSettings();
	}

	public override void OnBackButton()
	{
		SettingsManager.Instance.LoadSettings();
		MenuStateController.Instance.OpenMenu(MenuState.MAINMENU);
	}

	public void SetButtonActive(int idx)
	{
		// Index order matters: 0 general, 1 graphics, 2 audio, 3 about, 4 develop, matching the
		// SelectTab calls below. Null roots are skipped, so an unassigned root is simply never
		// shown.
		List<GameObject> roots = new List<GameObject>() { generalRoot, graphicsRoot, audioRoot, aboutRoot, developRoot};
		for (int i = 0; i < roots.Count; i++)
		{
			if (null != roots[i]) roots[i].gameObject.SetActive(i == idx);
		}
	}

	#region Callback
	public void OnGeneralButton()
	{
		this.SelectTab(0);
	}

	public void OnGraphicsButton()
	{
		this.SelectTab(1);
	}

	public void OnAudioButton()
	{
		this.SelectTab(2);
	}

	public void OnAboutButton()
	{
		this.SelectTab(3);
		// About always opens on the menu view, not on the data-management view.
		this.ShowAboutMenu(true);
	}

	public void OnDevelopButton()
	{
		this.SelectTab(4);

		if (null != IpInput)
		{
			// Only the host part of the backend URL is shown in the field; scheme, port and path
			// are dropped.
			string _serverIp = new System.Uri(Backend.Instance.ServerUrl).Host;
			IpInput.text = _serverIp;
		}

		if (massInput)
		{
			massInput.text = GameConfig.otherCarMass.ToString();
		}

		if (null != UnlockLevelText)
		{
			UnlockLevelText.text = UnlockAllLevel ? "开" : "关";
		}
	}

	public void OnTermsOfService()
	{
		string url = "http://www.publisher.example/protocol/site/tos.html";

		Application.OpenURL(url);
	}

	public void OnPrivacyPolicy()
	{
		string url = "http://www.publisher.example/protocol/site/privacy.html";

		Application.OpenURL(url);
	}

	public void OnADChoices()
	{
		string url = "http://www.publisher.example/protocol/site/ad-choice.html";

		Application.OpenURL(url);
	}

	public void OnDataManagement()
	{
		// Swaps the top bar for its back button and the about menu for the data view;
		// OnClickTopBarBack reverses both.
		ShowTopBar(false);
		ShowAboutMenu(false);

		//性能数据打点--begin
		InfocManager.Instance.InfocUpLoad(InfocType.Report, new object[] {5, 1}); //游戏内 打开数据管理介绍页
		//性能数据打点--end
	}

	public void OnClickTopBarBack()
	{
		ShowTopBar(true);
		ShowAboutMenu(true);
	}

	void ShowTopBar(bool show)
	{
		topBar.gameObject.SetActive(show);
		topBarBack.gameObject.SetActive(!show);
	}

	void ShowAboutMenu(bool show)
	{
		aboutData.gameObject.SetActive(!show);
		aboutMenu.gameObject.SetActive(show);
	}

	//删除用户的数据
    public void OnDeleteMyData()
    {
		string pkgName = "com.example.racinggame";

		string deldatalink = "http://www.publisher.example/en-us/opt-out/index.html?pkg="+pkgName;
		Application.OpenURL(deldatalink);
    }
    
	public void OnDontCollectMyData()
	{
		//性能数据打点--begin
		InfocManager.Instance.InfocUpLoad(InfocType.Report, new object[] {6, 1}); //游戏内 点击Opt out of interest-based ads行为打点
		//性能数据打点--end
        
		PopupController.Instance.ShowPlainText(
			ScriptLocalization.Get("Opt out of interest-based ads"), 
			ScriptLocalization.Get("No more customized ads will be sent to you using your ad ID. With this feature turned off, you will continue to game and watch ads, but those ads are not placed based on your interest.\nNote that you have to manually restart the game to turn off this feature; restart might cause you to lose your game progress and settings.\n\nAre you sure to opt out of interest-based ads ?"), 
			(bool ok) =>
			{
				// The OK button is relabelled Cancel right after this popup opens, so ok being
				// true means the player cancelled. Only the other button, labelled Confirm, clears
				// the ad-stay-informed flag.
				if (ok)
				{
					//性能数据打点--begin
					//取消的话
					InfocManager.Instance.InfocUpLoad(InfocType.Report, new object[] {8, 1}); //游戏内 opt out of interest-based ads过程中点击Cancel
					//性能数据打点--end
					Debug.Log("click Cancel");
				}
				else
				{
					//性能数据打点--begin
					//确定的话
					InfocManager.Instance.InfocUpLoad(InfocType.Report, new object[] {7, 1}); //游戏内 opt out of interest-based ads过程中点击Confirm
					//性能数据打点--end
					Debug.Log("click Confirm");
					CMPGDPRUtilsHelp.setGDPRAgreedAdStayInformed(false);
				}
			},
			true,
			true);

		PopupController.Instance.SetOkButton(ScriptLocalization.Get("Cancel"), false);

		// Under a forced update no Confirm button is set, and PopupController.ForceKeepOpen is
		// raised instead.
		if (Backend.ForceUpdate)
		{
			PopupController.ForceKeepOpen = true;
		}
		else
		{
			PopupController.Instance.SetCancelButton(ScriptLocalization.Get("Confirm"));
		}
	}
	#endregion Callback

	#region Develop
	public void DevelopSetIP()
	{
		if (null != IpInput)
		{
			string IpStr = IpInput.text.Replace(" ", string.Empty);
			if (IpStr.IndexOf("http") == -1)
			{
				IpStr = "http://" + IpStr;
			}

			if (SystemSafety.GetValue<string>("DIY_SERVER_IP", null) != IpStr)
			{
				Debug.Log(IpStr + " this new server ip has been saved, you have to reboot client !");
				SystemSafety.SetValue<string>("DIY_SERVER_IP", IpStr);
			}
		}
	}

	public void DevelopSetMass()
	{
		if (!massInput)
			return;

		// Text that does not parse as a float is ignored, and the previous mass stays.
		try
		{
			GameConfig.otherCarMass = float.Parse(massInput.text.Replace(" ", string.Empty));
		}
		catch
		{ }
	}

	/// <summary>
	/// Stored in SystemSafety under "UnlockAllLevel"; reading it gives false when nothing is
	/// stored.
	/// </summary>
	public static bool UnlockAllLevel
	{
		set {
			SystemSafety.SetValue<bool>("UnlockAllLevel", value);
		}

		get {
			return SystemSafety.GetValue<bool>("UnlockAllLevel", false);
		}
	}

    public void SetUnlockAllLevel()
    {
		// Toggles the stored flag and sets the develop-tab label to match the new value.
		bool val = !UnlockAllLevel;

		if (null != UnlockLevelText)
		{
			UnlockLevelText.text = val ? "开" : "关";
		}

		UnlockAllLevel = val;
    }
	#endregion Develop

	public void OnLanguageChange()
	{
		string shortcutLanguage = SettingsManager.Instance.GetStringByName("language");
		// The code is mapped back to a language name. The current language changes only if I2 has
		// that language, but the general tab is reopened either way.
		string reallanguage = I2.Loc.LocalizationManager.GetLanguageFromCode(shortcutLanguage, allowDiscartingRegion: true);

		if (I2.Loc.LocalizationManager.HasLanguage(reallanguage, true, true, true))
		{
			I2.Loc.LocalizationManager.CurrentLanguage = reallanguage;
		}

		// Deactivating the root first means SelectTab's SetActive(true) runs its components'
		// OnDisable and OnEnable again.
		generalRoot.SetActive(false);
		OnGeneralButton();
	}


	private void SelectTab(int index)
	{
		SetButtonActive(index);

		for (int iter = 0; iter < topBar.childCount; iter++)
		{
			bool isSelectedButton = (index == iter);
			ButtonHelper bh = topBar.GetChild(iter).GetComponent<ButtonHelper>();
			// The chosen tab's label turns white and the others mid-grey. Every top-bar child
			// needs both a ButtonHelper and a TextMeshProUGUI, and its child index must equal its
			// tab index.
			topBar.GetChild(iter).GetComponent<TextMeshProUGUI>().color = isSelectedButton ? new Color(1.0f, 1.0f, 1.0f) : new Color(0.5f, 0.5f, 0.5f);
			bh.UpdateColors();
		}
	}

    #region Facebook
    public void OnTOSButton()
    {
		string url = "http://www.publisher.example/protocol/site/tos.html";

		Application.OpenURL(url);
    }
    #endregion
}
