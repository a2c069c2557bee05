/*
 * Drives the multiplayer menu. A league index is moved and clamped by the previous/next buttons
 * and pushed to every header in leagueItems; enabling the menu resets it to the player's current
 * league and logs the visit. Finding a match runs a chain of checks (valid player ID, finished
 * login, an optional name prompt) before OnFindMatchButtonTwo hides the menu and asks the backend
 * for a version check and then an online status check. Matchmaking opens only if the menu state is
 * still MULTI or EMPTY. The custom-match button runs a similar version check before opening the
 * join/create menu.
 */
using UnityEngine;
using ZalreTra;
using System.Collections.Generic;
using I2.Loc;

public class MultiplayerMenuController : BaseMenuController
{
	public LeaderboardController leaderboard;
	public GameObject leagueRoot;

	/// <summary>
	/// Index into LeagueManager.Instance.leagues for the league on screen, kept within 0 to Count-1
	/// by ChangeLeague.
	/// </summary>
	int currentLeague = 0;
	public List<LeagueHeaderController> leagueItems = new List<LeagueHeaderController>();


	public void Awake()
	{
		InitIndicator();
	}

	public void OnPreviousLeague()
	{
		ChangeLeague(-1);
	}

	public void OnNextLeague()
	{
		ChangeLeague(+1);
	}

	public void InitIndicator()
    {
	}
	public void UpdateIndicator()
	{
	}

	void ChangeLeague(int change)
	{
		// The offset is applied first and then clamped, so with 5 leagues, index 4 plus 1 clamps
		// back to 4 and index 0 minus 1 stays at 0.
		currentLeague += change;
		currentLeague = Mathf.Clamp(currentLeague, 0, LeagueManager.Instance.leagues.Count - 1);

		foreach (LeagueHeaderController item in leagueItems)
		{
			item.UpdateLeague(LeagueManager.Instance.leagues[currentLeague]);
		}

		int idx = LeagueManager.Instance.GetCurrentLeagueID();
		UpdateIndicator();
	}

    public void OnEnable()
	{
		// A zero offset in ChangeLeague only clamps this value and refreshes the headers.
		currentLeague = LeagueManager.Instance.GetCurrentLeagueID();
		ChangeLeague(0); // scrolls back to correct leage when returning from another menu page

		InfocManager.Instance.InfocUpLoad(InfocType.Room, new object[] { 1, 1 }); // 进游戏 进入多人比赛

        ZalreTra.SocialPlayer.Instance.ActState = 0x3E9; // 0x3e9 = 1001 竞赛
		
		MenuTutorialController.Instance.CheckTutorialMultiMatchOrTalk();
    }

	public override void OnBackButton()
	{
		Debug.Log("multiplayer back");
		MenuStateController.Instance.OpenMenu(MenuState.MAINMENU);
	}

	new public void Update()
	{
		base.Update();
	}

	#region button calls

	public void OnFindMatchButton()
    {
		// IDs of 1 or below are rejected before any backend call, and the player sees a generic
		// server error popup.
		if (MyPlayer.Me.ID <= 1)
        {
			Debug.LogError("Player ID not valid");
			Debug.LogError("Cannot join room with player id " + MyPlayer.Me.ID);
			PopupController.Instance.ShowPlainText(ScriptLocalization.Get("ERROR"), ScriptLocalization.Get("SERVER_ERROR"));
			return;
		}
	
		if (!Backend.HasLoggedIn)
        {
			Debug.LogError("Cannot start matchmaking because /login not finished!");
			PopupController.Instance.ShowPlainText(ScriptLocalization.Get("ERROR"), ScriptLocalization.Get("SERVER_ERROR"));
			return;
		}
		
		var profile = Profile.GetProfile();
		// The name prompt appears only if the player still has the default name, has not skipped
		// the tutorial, and the multiplayer tutorial flag is still 0; otherwise matchmaking starts
		// at once.
		if (profile.IsDefaultName() && !MenuTutorialController.Instance.SkipTutorial && CloudPlayerPrefs.Instance.GetInt(MenuTutorialController.Instance.TutorialKeyMultiMatch, 0) == 0)
		{
			ShowNamePopup(() =>
			{
				OnFindMatchButtonTwo();
			});
			return;
		}

		OnFindMatchButtonTwo();
	}

	public void ShowNamePopup(System.Action callback)
    {
		// The input callback ignores ok and reads PopupController.LastInput. A name must be longer
		// than three characters and pass the profanity filter. A rejected name shows an error
		// whose close reopens this prompt with the same callback, so the loop ends only on an
		// accepted name.
		PopupController.Instance.ShowInputName(ScriptLocalization.Get("PLAYER_NAME"), ScriptLocalization.Get("PLAYER_NAME_ENTER"), (bool ok) =>
		{
			if (PopupController.LastInput.Length > 3 && ProfanityFilter.Instance.IsAcceptable(PopupController.LastInput))
			{
				ProfileMenuController.ChangeName(PopupController.LastInput);
				callback();
			}
			else
			{
				PopupController.Instance.ShowPlainText(ScriptLocalization.Get("ERROR"), ScriptLocalization.Get("PLAYER_NAME_ERROR"), (bool errorOk) =>
				{
					ShowNamePopup(callback);
				});
			}
		});
	}

	public void OnFindMatchButtonTwo()
    {
		// Setting the tutorial flag to 1 keeps the name prompt in OnFindMatchButton from appearing
		// again for this player.
		CloudPlayerPrefs.Instance.SetInt(MenuTutorialController.Instance.TutorialKeyMultiMatch, 1);

		MenuStateController.Instance.ShowLoading();

		// The menu stays hidden while the backend answers; the update branch and the offline
		// branch below turn it back on.
		this.gameObject.SetActive(false);
		Backend.Instance.CheckVersion((success, update) =>
		{
			MenuStateController.Instance.HideLoading();
			// An update value of "1" stops matchmaking and offers the market URL instead.
			if (update.CompareTo("1") == 0)
			{
				this.gameObject.SetActive(true);

				PopupController.Instance.showUpdate((ok) =>
				{
					if (ok)
					{
						Application.OpenURL(LoginCheck.GetMarketURL());
					}
				}, true);

				return;
			}

			System.Action findMatch = () =>
			{
				Backend.Instance.StatusCheck((isOnline) =>
				{
					// The status answer may arrive after the player has moved on, so matchmaking
					// opens only while the menu state is still MULTI or EMPTY; any other state is
					// only logged.
					if (MenuStateController.Instance.IsMenu(MenuState.MULTI) || MenuStateController.Instance.IsMenu(MenuState.EMPTY))
					{
						if (MenuStateController.Instance.IsMenu(MenuState.EMPTY)) Debug.LogError("this shouldn't happen, for some reason happens sometimes");

						if (isOnline)
						{
							MenuStateController.Instance.OpenMenu(MenuState.MATCHMAKING);
						}
						else
						{
							MenuStateController.Instance.HideLoading();
							this.gameObject.SetActive(true);
							PopupController.Instance.ShowPlainText(ScriptLocalization.Get("ERROR"), ScriptLocalization.Get("INTENET_REQUIRED"));
						}
					}
					else
					{
						Debug.LogError("matchmaking stuck at loading, current state: " + MenuStateController.Instance.GetMenu().state.ToString());;
					}
				});
			};

			findMatch();
		});

		//检查是否在进游戏的时候拉插屏
		bool rlc = CMPlaySDKUtils.Instance.isRequestInterstitalBeforeRace();
		Debug.Log( "tester : 云端下发 是否在进游戏的时候拉插屏 " + rlc );
		// This runs right after CheckVersion is issued, without waiting for its answer. An
		// interstitial is requested only when the remote setting asks for it and none is already
		// loaded.
		if(rlc && !MyAdManager.Instance.nativeInterstitialIsLoaded())
		{
			MyAdManager.Instance.RequestNativeInterstitial();
		}
    }

	public void OnProfileButton()
    {
		Debug.Log("not implemented yet!");
    }

	public void OnGarageButton()
    {
		MenuStateController.Instance.OpenMenu(MenuState.GARAGE);
    }

	public void OnCustomButton()
    {
		this.gameObject.SetActive(false);
		MenuStateController.Instance.ShowLoading();

		Backend.Instance.CheckVersion((success, update) =>
		{
			// If the main menu is no longer active when the version check returns, the answer is
			// dropped and no menu is changed.
			if (!Utils.IsMainMenu()) return;
			Debug.Log("tester : checkVersion response is " + update); 

			if (this.gameObject != null)
			{
    			this.gameObject.SetActive(true);
			}
			
			MenuStateController.Instance.HideLoading();

			if (update.CompareTo("1") == 0)
			{
				PopupController.Instance.showUpdate((ok) =>
				{
					if (ok)
					{
						Application.OpenURL(LoginCheck.GetMarketURL());
					}
				}, true);

				return;
			}

			InfocManager.Instance.InfocUpLoad(InfocType.Room, new object[] {1, 2}); //进游戏 进入自定义比赛

			PopupController.Instance.Hide();
			MenuStateController.Instance.OpenMenu(MenuState.JOIN_CREATE);
		});
    }

	public void OnLeaderboardsButton()
    {
		MenuStateController.Instance.OpenMenu(MenuState.TOP_PLAYERS);
    }

	public void OnLeagueInfo()
    {
		MenuStateController.Instance.OpenMenu(MenuState.LEAGUES);
    }

    public void OnChestUpgradeButton()
    {
		MenuStateController.Instance.OpenMenu(MenuState.CLAN_MENU);
    }
    #endregion
}
