/*
 * Drives a profile panel that shows either the local player or another player's profile: name with
 * clan tag, ID, rank and league, clan badge, car preview, picture, XP bar and a table of stats.
 * UpdateInfo does all of the filling. It runs on enable, on a successful login, on profile,
 * economy and account change events, and when the profile picture setting changes. Update
 * separately toggles the login, logout and name-edit buttons every frame. For the local player
 * with freshly gained XP, UpdateInfo animates the bar through UpdateXP, using the ActionHandler
 * added in Awake, and that animation can roll over into a new level.
 */
using UnityEngine;
using I2.Loc;
using VallaNex;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Text;
using Facebook.Unity;
using SimpleJson;

public class ProfileData : MonoBehaviour
{
    /// <summary>
    /// Set by other code to pick the profile to view. The Profile getter ignores it while
    /// showLocalPlayerOnly is true.
    /// </summary>
    public static Profile ProfileToShow;
    public Text Username;
    public GameObject ChangeNameButton;
    public Text UserId;
    public TextMeshProUGUI Rank;
    public TextMeshProUGUI Level;
    public TextMeshProUGUI Xp;
    public TextMeshProUGUI XpAdd;
    public TextMeshProUGUI LeagueName;
    
    public CarPreviewController carPreview;
    public Image XpBar;
    public Image PlayerIcon;

    public Image leagueIcon;
    public Image leagueGFX;

    public Sprite DefaultPlayerIcon;

    public GameObject statsItem;

    public Button FacebookButton;
    public Button SocialButton;
    public GameObject LogoutButton;
    public GameObject nameEditButton;

    public Transform statsRoot;
    public GameObject loginRoot;

    public Button messageButton;
    public GameObject messageNew;
    public Button addFriendButton;
    public GameObject friendIcon;

    public Text clanName;
    public TextMeshProUGUI clanRank;
    public Image clanBG;
    public Image clanIcon;
    public GameObject clanRoot;
    public GameObject noClanRoot;

    public Image socialIcon;

    /// <summary>
    /// Seconds to wait before the XP loop sound and the XP roll-up animation start.
    /// </summary>
    public float delay;

    public bool IsMyProfile { get; private set; }
    /// <summary>
    /// While true, the panel always shows the local player's profile and IsMyProfile is always
    /// true.
    /// </summary>
    public bool showLocalPlayerOnly = true;

    private VallaNex.ActionHandler actionHandler;
    /// <summary>
    /// Holds one entry per instantiated stats row. UpdateStats fills these rows in order.
    /// </summary>
    private List<StatsContainer> statsItems = new List<StatsContainer>();

    /// <summary>
    /// Decides which profile every refresh reads. ProfileToShow is used only when
    /// showLocalPlayerOnly is false and ProfileToShow is set; otherwise Profile.GetProfile() is
    /// returned.
    /// </summary>
    public Profile Profile
    {
        get
        {
            Profile profile = ProfileData.ProfileToShow;

            if (showLocalPlayerOnly || profile == null)
            {
                profile = Profile.GetProfile();
            }

            return profile;
        }
    }

    void Awake()
    {
        Debug.Log("--------------ProfileData--------------");
        // The panel gets its own ActionHandler with clamped time. It runs the delayed sound, the
        // number roll-ups and the level scale pulse that UpdateInfo starts.
        actionHandler = gameObject.AddComponent<VallaNex.ActionHandler>();
        actionHandler.UseClampedTime = true;

        if (null != messageButton) messageButton.onClick.AddListener(OnMessagesButton);
        if (null != addFriendButton) addFriendButton.onClick.AddListener(OnAddFriendButton);
        // Unity runs Awake before OnEnable, so the stats rows already exist when the first
        // UpdateInfo reaches UpdateStats.
        InitStatItems();
    }

    void OnDestroy()
    {
        if (null != messageButton) messageButton.onClick.RemoveListener(OnMessagesButton);
        if (null != addFriendButton) addFriendButton.onClick.RemoveListener(OnAddFriendButton);       
    }
    
    void OnEnable()
    {
        // Refreshes once before subscribing, so the panel is filled as soon as it is shown.
        // OnDisable removes the same five handlers, so a hidden panel stops reacting.
        UpdateInfo();
        Backend.OnLogin += OnLogin;
        ProfileHelper.OnProfileChanged += UpdateInfo;
        EconomyHelper.OnEconomyChanged += UpdateInfo;
        SettingsManager.Setting.OnSettingChanged += OnSettingsChanged;
        AccountHelper.OnAccountChanged += UpdateInfo;
    }

    void OnDisable()
    {
        Backend.OnLogin -= OnLogin;
        ProfileHelper.OnProfileChanged -= UpdateInfo;
        EconomyHelper.OnEconomyChanged -= UpdateInfo;
        SettingsManager.Setting.OnSettingChanged -= OnSettingsChanged;
        AccountHelper.OnAccountChanged -= UpdateInfo;
    }

    void OnSettingsChanged(string key)
    {
        // Other setting changes are ignored; only a new profile picture choice triggers a full
        // refresh.
        if (key == "profilePicture")
        {
            UpdateInfo();
        }
    }

    private void InitStatItems()
    {
        if (statsItem != null)
        {
            // The five rows match the five stats that UpdateStats builds. Without a prefab the
            // list stays empty and UpdateStats returns at once.
            int length = 5;
            for (int i = 0; i < length; i++)
            {
                GameObject obj = GameObject.Instantiate(statsItem);
                // Passing false keeps the prefab's local position and scale under statsRoot
                // instead of keeping its world placement.
                obj.transform.SetParent(statsRoot, false);
                statsItems.Add(new StatsContainer(obj));
            }
        }
    }

    /// <summary>
    /// Caches the label and value texts of one instantiated stats row.
    /// </summary>
    public struct StatsContainer
    {
        public GameObject item;
        public TextMeshProUGUI description;
        public TextMeshProUGUI value;

        public StatsContainer(GameObject statsItem)
        {
            // Takes the first two TextMeshProUGUI components in hierarchy order as label and
            // value, so the row prefab needs at least two of them.
            TextMeshProUGUI[] texts = statsItem.GetComponentsInChildren<TextMeshProUGUI>();
            item = statsItem;
            description = texts[0];
            value = texts[1];
        }
    }

	void Update()
	{
        // The Facebook and social login buttons hide each other. The Facebook one disappears once
        // social login has been used, the social one once FB is logged in. Each is clickable only
        // on the player's own profile before that login.
        if (FacebookButton != null)
        {
            FacebookButton.interactable = IsMyProfile && !FB.IsLoggedIn;
            FacebookButton.GetComponentInChildren<TextMeshProUGUI>().text = ScriptLocalization.Get(FB.IsLoggedIn ? "LOGGED_IN" : "LOGIN");
            FacebookButton.gameObject.SetActive(!AccountHelper.HasUsedSocial);
        }

        if (SocialButton != null)
        {
            SocialButton.interactable = IsMyProfile && !AccountHelper.HasUsedSocial;            
            SocialButton.GetComponentInChildren<TextMeshProUGUI>().text = ScriptLocalization.Get(AccountHelper.HasUsedSocial ? "LOGGED_IN" : "LOGIN");
            SocialButton.gameObject.SetActive(!FB.IsLoggedIn);
        }

        if (nameEditButton != null)
        {
            nameEditButton.SetActive(IsMyProfile);
        }
        if (LogoutButton != null)
        {
            // Logout shows only on the player's own profile and only after one of the two logins.
            LogoutButton.SetActive(IsMyProfile && (FB.IsLoggedIn || AccountHelper.HasUsedSocial));
			LogoutButton.GetComponentInChildren<TextMeshProUGUI>(true).text = ScriptLocalization.Get("LOGOUT"); 
        }
	}

    private void OnLogin(bool success)
    {
        if (success)
        {
            UpdateInfo();
        }
    }

    public void UpdateInfo()
    {
        Profile profile = Profile;

        // Uses the same test as the Profile getter, so IsMyProfile is true exactly when the local
        // profile is being shown.
        IsMyProfile = showLocalPlayerOnly || ProfileToShow == null;

        if (loginRoot != null)
        {
            loginRoot.SetActive(IsMyProfile);
        }

        // Exactly one of three states is shown: own profile shows the message button, a friend
        // shows the friend icon, and anyone else gets the add-friend button.
        if (IsMyProfile)
        {
            if (null != messageButton) messageButton.gameObject.SetActive(true);
            if (null != addFriendButton) addFriendButton.gameObject.SetActive(false);
            if (null != friendIcon) friendIcon.SetActive(false);
        }
        else if (ZalreTra.SocialFriend.Instance.IsMyFriend(profile.GetId()))
        {
            if (null != messageButton) messageButton.gameObject.SetActive(false);
            if (null != addFriendButton) addFriendButton.gameObject.SetActive(false);
            if (null != friendIcon) friendIcon.SetActive(true);
        }
        else
        {
            if (null != messageButton) messageButton.gameObject.SetActive(false);
            if (null != addFriendButton) addFriendButton.gameObject.SetActive(true);
            if (null != friendIcon) friendIcon.SetActive(false);
        }

        ExperienceManager.ExperienceLevel currentXP = null;
        if (IsMyProfile)
        {
            currentXP = ExperienceManager.Instance.GetExperienceLevel();
        }
        else
        {
            // Another player's XP comes from the "exp" JSON in their profile. Zeroing lastExpGiven
            // skips the roll-up animation and leaves the "+N" text untouched.
            currentXP = ExperienceManager.Instance.GetExperienceLevel(profile.root.GetJson("exp"));
            currentXP.lastExpGiven = 0;
            Debug.Log("was not my profile");
        }

        // Passes the roll-up speed factor to RollNumber. For example, 750 XP gives 1.5, anything
        // up to 500 gives 1, and 1000 or more gives 2.
        float speedMultiplyer = Mathf.Clamp(currentXP.lastExpGiven / 500.0f, 1, 2);
        if (Level != null)
        {
            Level.gameObject.transform.localScale = Vector3.one;
        }
        // Animates only for the local player, and only when XP was gained since the last reset.
        if (IsMyProfile && currentXP.lastExpGiven > 0)
        {
            // Play XP loop sound
            ExperienceManager.ExperienceLevel startXPLevel = currentXP;
            actionHandler.Delay(delay).Func(gameObject, (x) =>
             {
                 SoundManager.Instance.PlaySound("EXP_LOOP");
             });

            //XP has loop to new level
            if (currentXP.currentExperience < currentXP.lastExpGiven)
            {
                Debug.Log("Show XP animation with level up");
                // Example: 300 XP gained and 100 now held in the new level gives startXP = -200.
                // If the previous level needs 1000, the bar restarts at 1000 - 200 = 800 on that
                // level.
                int startXP = currentXP.currentExperience - currentXP.lastExpGiven;
                startXPLevel = ExperienceManager.Instance.previousExpLevel;
                startXPLevel.lastExpGiven = ExperienceManager.Instance.currentExpLevel.lastExpGiven;
                startXPLevel.currentExperience = startXPLevel.nextLevelExperience + startXP;
                UpdateXP(startXPLevel);
                int startLevelXP = startXPLevel.currentExperience;
                actionHandler.Delay(delay).RollNumber(0, currentXP.lastExpGiven, (xp) =>
                {
                    startXPLevel.currentExperience = startLevelXP + xp;
                    if (startXPLevel.currentExperience >= startXPLevel.nextLevelExperience)
                    {
                        startXPLevel = currentXP;
                        startXPLevel.currentExperience = startXPLevel.currentExperience - startXPLevel.nextLevelExperience;
                        // With the level's XP at 800, the switch happens at xp = 200. Rebasing to
                        // -xp makes later ticks count up from 0 on the new level, ending at 300 -
                        // 200 = 100, the real current value.
                        startLevelXP = -xp;
                        if (Level != null)
                        {
                            // Pulses the level number to twice its size over 0.2 s and back over
                            // 0.5 s when the new level is reached.
                            actionHandler.ScaleTo(Level.gameObject, Level.transform.localScale, Level.transform.localScale * 2, 0.2f, Easing.EasingType.EASE_OUT).ScaleTo(Level.gameObject, Level.transform.localScale * 2, Level.transform.localScale, 0.5f, Easing.EasingType.EASE_OUT);
                        }
                    }
                    UpdateXP(startXPLevel);
                }, speedMultiplyer, Easing.EasingType.SINE_OUT);
            }
            else
            {
                // startXPLevel is the same object as currentXP here, so this subtraction rewinds
                // currentXP itself. The roll then adds the gain back step by step.
                startXPLevel.currentExperience -= currentXP.lastExpGiven;
                UpdateXP(startXPLevel);
                int startXP = startXPLevel.currentExperience;
                actionHandler.Delay(delay).RollNumber(0, currentXP.lastExpGiven, (xp) =>
                {
                    startXPLevel.currentExperience = startXP + xp;
                    UpdateXP(startXPLevel);
                }, speedMultiplyer, Easing.EasingType.SINE_OUT);
            }
        }
        else
        {
            // Without fresh XP, the bar is drawn once at its final value.
            UpdateXP(currentXP);
        }

        UpdateStats(profile);

		// The string "null" stands for "no clan", both as the default and as a stored value.
		string clanTag = profile.root.GetString("clanTag", "null");
        bool hasClan = clanTag != "null";

		if (Username != null)
        {
			Username.text = ProfileData.GetShowName(profile.GetUsername(),  hasClan ? profile.root.GetString("clanTag", string.Empty) : string.Empty );
        }

        if (ChangeNameButton != null)
        {
            // Places the button after the name text. For example, a preferred width of 500 puts it
            // at x = 130.
            ChangeNameButton.transform.localPosition = new Vector3(Username.preferredWidth - 370, 0, 0);
        }

        if (UserId != null)
            UserId.text = "ID:" + profile.GetUserId();

        if (clanRoot != null)
            clanRoot.SetActive(hasClan);

        if (noClanRoot != null)
        {
			noClanRoot.GetComponentInChildren<TextMeshProUGUI>().text = ScriptLocalization.Get("NOT_IN_CLAN");
            noClanRoot.SetActive(!hasClan);
        }
        if (hasClan)
        {
            object temp = null;
            JsonObject iconObject = null;
            // When the key exists, its value's text is parsed as a JSON object. Otherwise GetJson
            // provides the icon object.
            if(profile.root.TryGetValue("clanIcon" , out temp))
            {
                iconObject = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(temp.ToString());
            }
            else
            {
                iconObject = profile.root.GetJson("clanIcon");
            }            
            if (clanName != null)
                clanName.text = "<color=#00FF00FF>[" + clanTag + "]</color> " + profile.root.GetString("clanName", string.Empty);
            if (clanBG != null)
                clanBG.color = ChatItem.HexToColor(iconObject.GetString("color", "FF0000"));
            if (clanIcon != null)
                clanIcon.sprite = MenuStateController.Instance.clanIcons[iconObject.GetInt("iconID", 0)];
            if (clanRank != null)
            {
                // The local player's clan score and rank come from PlayerHelper; other players'
                // values come from their profile JSON with a default of 0.
                int value = IsMyProfile ? PlayerHelper.ClanScore : profile.root.GetInt("clanScore", 0);
                clanRank.text = value.ToString();
            }
        }

        int rank = IsMyProfile ? PlayerHelper.GetRank : profile.root.GetInt("rank", 0);
        if (Rank != null)
        {            
            Rank.text = rank.ToString();
        }
        
        // When no league matches the rank, the league icon, graphic and name keep whatever they
        // showed before.
        LeagueDef league = LeagueManager.Instance.GetLeague(rank);
        if (league != null)
        {
            if (leagueIcon != null)
            {
                leagueIcon.sprite = league.leagueIcon;
            }
            if (leagueGFX != null)
            {
                leagueGFX.sprite = league.leagueGFX;
            }
            if (LeagueName != null)
            {
                LeagueName.text = ScriptLocalization.Get(league.leagueID).ToUpper();
            }                
        }

        // update car
        if (carPreview != null)
        {
			// The car and skin names in the profile are resolved through CarManager to a prefab
			// name and skin index for the preview.
			var carInfo = CarManager.Instance.GetCarByName(profile.profile.GetString("car"));
			string carName = carInfo.prefabName;
			int skinId = carInfo.GetSkinId(profile.profile.GetString("skin"));
			carPreview.UpdateCar(carName, skinId);
        }

        if (PlayerIcon != null)
        {
            // The default icon is shown at once. The downloaded picture replaces it only if, when
            // it arrives, the main menu is still up and the panel and image still exist. Any
            // exception in that callback is swallowed.
            PlayerIcon.sprite = DefaultPlayerIcon;
			Profile.GetProfilePic(profile.profile.GetString("facebook"), profile.profile.GetString("social"), (sprite)=>{
				try{
	               if( Utils.IsMainMenu() && gameObject != null && PlayerIcon != null && sprite != null)
				   {
						PlayerIcon.sprite = sprite;
				   }
				}catch{
				
				}
			}, ProfilePictureSize.LARGE);
        }

        if(XpBar != null)
        {
            Debug.Log("profiledata: reset xp");
            // Clears the gained XP after the animations are set up. RollNumber already received
            // the gain as its end value.
            ExperienceManager.Instance.ResetGivenExp();
        }

        // Message button new notification
        if (messageNew != null && NewsHelper.Instance != null)
        {
            messageNew.SetActive(NewsHelper.Instance.HasNewMessages());
        }
    }

	/// <summary>
	/// Example: "SpeedRacer12345" (15 characters) with tag "ABC" (counted as 3 + 2 = 5) exceeds 14.
	/// uLen becomes 9, and the name becomes "SpeedRace..." before the tag is added.
	/// </summary>
	public static string GetShowName(string username, string clanTag, int maxLen = 14)
	{
		int uLen = string.IsNullOrEmpty(username) ? 0 : username.Length;
		int cLen = string.IsNullOrEmpty(clanTag) ? 0 : clanTag.Length + 2;

		if (uLen + cLen > maxLen)
		{
			uLen = maxLen - cLen;
			username = username.Substring(0, uLen) + "...";
		}

		string name = Utils.UsernameWithClanTag(username, clanTag);
		return name;
	}

    void UpdateXP(ExperienceManager.ExperienceLevel exp)
    {
        // Forces a minimum of 1 on the passed object itself, so the text never shows "/0".
        if (exp.nextLevelExperience == 0)
            exp.nextLevelExperience = 1;

        if (Xp != null)
            Xp.text = Mathf.Max(exp.currentExperience, 0).ToString() + "/" + exp.nextLevelExperience;
        if (Level != null)
            Level.text = exp.currentLevel.ToString();
        if (XpBar != null)
        {
            RectTransform rt = XpBar.GetComponent<RectTransform>();
            Vector2 parentSize = rt.transform.parent.GetComponent<RectTransform>().rect.size;
            // The bar width is the parent's width times progress; for example, 400 × 0.25 gives
            // 100.
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, parentSize.x * exp.progress);
        }

        // When no XP was gained, the "+N" text keeps its previous content.
        if (XpAdd != null && exp.lastExpGiven > 0)
        {
            XpAdd.text = "+" + exp.lastExpGiven;          
        }
    }

    public void UpdateStats(Profile p)
    {
        if (statsItems.Count == 0) return;

        List<string> descriptions = new List<string>();
        List<string> values = new List<string>();

        // Example: 93784 seconds is shown as 1 day, 2 hours, 3 minutes, each followed by its
        // localized unit suffix.
        int seconds = p.profile.GetInt("timePlayed", 0);
        TimeSpan span = TimeSpan.FromSeconds(seconds);

        descriptions.Add(ScriptLocalization.Get("LEGENDARY_TROPHIES") + ": ");
        int legendaryTrophies = IsMyProfile ? PlayerHelper.LegendaryTrophies : p.root.GetInt("legendaryTrophies", 0);
        values.Add(legendaryTrophies.ToString());
        descriptions.Add(ScriptLocalization.Get("TIME_PLAYED") + ": ");
        values.Add(string.Format("{0}{3} {1}{4} {2}{5}", span.Days, span.Hours, span.Minutes, ScriptLocalization.Get("TIME_PLAYED_D"), ScriptLocalization.Get("TIME_PLAYED_H"), ScriptLocalization.Get("TIME_PLAYED_M")));
        descriptions.Add(ScriptLocalization.Get("WINS") + ": ");
        values.Add(p.root.GetInt("wins", 0).ToString());
        descriptions.Add(ScriptLocalization.Get("TOTAL_EXPERIENCE") + ": ");
        int totalXP = IsMyProfile ? EconomyHelper.LatestResponse.GetJson("xp").GetInt("totalXP", 0) : p.root.GetJson("exp").GetInt("totalXP", 0);
        values.Add(totalXP.ToString());
        descriptions.Add(ScriptLocalization.Get("CARS_UNLOCKED") + ": ");
        // A profile without "unlockedCarCount" counts as having 1 car unlocked.
        values.Add(p.profile.GetInt("unlockedCarCount", 1) + "/" + CarManager.Instance.CarCount);

        // Labels and values are paired by index. Rows beyond the built stats are hidden rather
        // than destroyed.
        for (int i = 0; i < statsItems.Count; i++)
        {
            if (i < descriptions.Count)
            {
                statsItems[i].item.SetActive(true);
                statsItems[i].description.text = descriptions[i];
                statsItems[i].value.text = values[i];
            }
            else
            {
                statsItems[i].item.SetActive(false);
            }
        }
    }

    public void OnMessagesButton()
    {
        MenuStateController.Instance.OpenMenu(MenuState.MESSAGES);
    }

    public void OnAddFriendButton()
    {
        // Passes the viewed profile's ID so the notice can offer a friend request to that player.
        SubMenuStateController.Instance.OpenSubMenu(SubMenuState.SOCIAL_NOTICE, null, SocialNoticeType.AddFriend, Profile.GetId());
    }
}
