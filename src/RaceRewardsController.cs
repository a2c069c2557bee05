/*
 * Runs the post-race reward screen as a chain of callbacks. StartRewards hides the panels and
 * starts a coroutine that, one frame later, picks a chest flow for the given RewardState. Chest
 * flows open one chest at a time through chestController and call themselves again until none is
 * left. AfterAllChests then runs the league, experience, level, what's-new and login-reminder
 * steps in a fixed order, each step receiving the rest of the chain as its callback. Steps that
 * wait for a button press park that callback in leagueCallBack or levelUpCallBack, and the claim
 * handlers resume the chain from it.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using I2.Loc;
using VallaNex;
using Action = System.Action;
using UnityEngine;

public class RaceRewardsController : SingletonMono<RaceRewardsController>
{
	public ParticleSystem particles;

	public Transform stripe;

	public GameObject experienceGain;

	public GameObject chestRoot;

	public GameObject levelRoot;

	public GameObject leagueRoot;

	public GameObject leagueProgressRoot;

	public GameObject whatsNewRoot;

	public ChestOpenController chestController;

	/// <summary>
	/// Backing store for actionHandler; filled on first access.
	/// </summary>
	private ActionHandler cachedActionHandler;

	/// <summary>
	/// Set true by LeagueUpAnimation only when a league-up chest is present; reset to false at the
	/// start of every league check.
	/// </summary>
	private bool leagueUp;

	/// <summary>
	/// Read by CheckWhatsNew and CheckAdditionalPopups, so LevelUpAnimation must run before them;
	/// both chains keep that order.
	/// </summary>
	private bool levelUp;

	/// <summary>
	/// Continuation of the reward chain while the league-up panel waits; OnClaimLeagueBonus invokes
	/// it after the league chest opens.
	/// </summary>
	private Action leagueCallBack;

	/// <summary>
	/// Continuation of the reward chain while the level-up panel waits; OnClaimLevelBonus invokes
	/// it after the level chest opens.
	/// </summary>
	private Action levelUpCallBack;

	/// <summary>
	/// Raised with the current level after ExperienceManager.ResetLevel has run.
	/// </summary>
	public static event Action<int> OnLevelUp;

	public static event Action<int> OnLeagueUp;

	/// <summary>
	/// Resolves the handler in three steps: the cached field, then an ActionHandler already on this
	/// object, then a newly added one. Every queued delay and tween in this class goes through it.
	/// </summary>
	private ActionHandler actionHandler
	{
		get
		{
			if (cachedActionHandler == null)
			{
				cachedActionHandler = GetComponent<ActionHandler>();
			}
			if (cachedActionHandler == null)
			{
				cachedActionHandler = gameObject.AddComponent<ActionHandler>();
			}
			return cachedActionHandler;
		}
		set
		{
			cachedActionHandler = value;
		}
	}

	private void Awake()
	{
		// Every chest animate-in slides the stripe in and bursts particles. OnDestroy removes the
		// same handlers; delegates compare by target and method, so a fresh delegate instance
		// still unsubscribes.
		ChestOpenController.OnAnimateIn += new Action(OnAnimateIn);
		Backend.OnLogin += new Action<bool>(OnBackendLogin);
	}

	private void OnDestroy()
	{
		ChestOpenController.OnAnimateIn -= new Action(OnAnimateIn);
		Backend.OnLogin -= new Action<bool>(OnBackendLogin);
	}

	private void OnBackendLogin(bool success)
	{
	}

	private void OnAnimateIn()
	{
		Debug.Log("race rewards: on animate in");
		ShowStripe();
		// Particles follow one second after the stripe starts moving.
		ActionExtensions.Func(ActionExtensions.Delay(actionHandler, 1f), base.gameObject, delegate
		{
			ShowParticles();
		});
	}

	/// <summary>
	/// League-up is tested with ContainsChest, while level-up uses HasChest.
	/// </summary>
	private bool DidAdvanceToNextLeague()
	{
		return ChestHelper.ContainsChest(ChestHelper.LeageUpChest);
	}

	private bool DidGetLevel()
	{
		return ChestHelper.HasChest(ChestHelper.LevelUpChest);
	}

	/// <summary>
	/// Any chest or backend error shows a popup, then returns to the menu, abandoning the rest of
	/// the chain.
	/// </summary>
	private void ErrorHandler(string errSubject, string errMessage)
	{
		PopupController.Instance.ShowPlainText(errSubject, errMessage, delegate
		{
			BackToMenu();
		});
	}

	public void StartRewards(RewardState state)
	{
		// Drops delays and tweens still queued from a previous run, so they cannot fire into this
		// one.
		actionHandler.ClearActions();
		experienceGain.SetActive(false);
		stripe.gameObject.SetActive(false);
		chestRoot.SetActive(false);
		whatsNewRoot.SetActive(false);
		StartCoroutine(Show(state));
	}

	private IEnumerator Show(RewardState state)
	{
		// Waits one frame before reading the menu state. The flow stops if the menu is no longer
		// REWARDS, and goes straight back to the menu when AccountStates is nonzero. A state other
		// than the three handled does nothing.
		yield return null;
		if (MenuStateController.Instance.GetMenu().state != MenuState.REWARDS)
		{
			yield break;
		}
		if (Backend.AccountStates != 0)
		{
			BackToMenu();
			yield break;
		}
		if (state == RewardState.Race)
		{
			Debug.Log("started actual rewards after backend");
			CheckChest();
		}
		else if (state == RewardState.Xp)
		{
			Debug.Log("started actual rewards after backend");
			CheckXPAfterPurchase();
		}
		else if (state == RewardState.SpecialOffer)
		{
			CheckSpecialOfferChest();
		}
	}

	/// <summary>
	/// After-race chests go first, one per call, each opening recursing back here. An ok of false
	/// means the menu changed, so the recursion stops. Bonus chests come next, then AfterAllChests.
	/// </summary>
	private void CheckChest()
	{
		int trackCount = LevelManager.Instance.GetTrackCount();
		int bonusTrackIndex = PriviFenSDKUtils.Instance.getShowBonusInCareerIndex();
		// Clamps the bonus track index; a negative value falls back to 2. With trackCount 10, an
		// index of -1 becomes 2, 12 becomes 9 and 4 stays 4.
		bonusTrackIndex = ((bonusTrackIndex >= 0) ? ((bonusTrackIndex < trackCount) ? bonusTrackIndex : (trackCount - 1)) : 2);
		// The bonus chest is held back while that track has no stars, or whenever
		// bIsFirstPassEarlyBouns is set.
		bool holdBonusChest = LevelManager.Instance.GetTrackStarsByShowId(bonusTrackIndex) <= 0;
		if (LevelManager.Instance.bIsFirstPassEarlyBouns)
		{
			holdBonusChest = true;
		}
		ChestHelper chestHelper = new ChestHelper(ErrorHandler);
		if (ChestHelper.HasChest(ChestHelper.AfterRaceChests))
		{
			chestController.OpenChest(delegate(bool ok)
			{
				Debug.Log("SR: open chest, check next");
				if (ok)
				{
					CheckChest();
				}
				else
				{
					Debug.Log("ignore recursion, switched menus");
				}
			}, ErrorHandler, ChestHelper.AfterRaceChests);
		}
		else if (!CustomRaceHelper.Instance.IsCustomRace && ChestHelper.HasChest(ChestHelper.BonusChests) && !holdBonusChest)
		{
			bool checkVideoFill = PriviFenSDKUtils.Instance.isShowBonusByVideoReady();
			Debug.Log("mingyu : 云端下发 是否检查视频广告填充情况 " + checkVideoFill);
			// When the remote flag says not to check video fill, the bonus chest opens without any
			// video check.
			if (!checkVideoFill)
			{
				chestController.OpenChest(delegate(bool ok)
				{
					Debug.Log("SR: open bonus chest, check next");
					// Unlike the after-race branch, this recursion ignores ok.
					CheckChest();
				}, ErrorHandler, ChestHelper.BonusChests);
				return;
			}
			// Falls back to the promotion video only when the ad video is unavailable. If neither
			// is ready, the bonus chest is skipped and the chain moves on.
			bool videoReady = IronSourceHelper.Instance.IsVideoAvailable();
			if (!videoReady)
			{
				Debug.Log("mingyu : 准备弹出神秘礼盒，但是商业广告未准备好，检查内推视频");
				videoReady = PromotionUtil.Instance.canShowRewardedVideo(1, false);
				Debug.Log("mingyu : 内推视频是否准备好 + " + videoReady);
			}
			if (videoReady)
			{
				chestController.OpenChest(delegate(bool ok)
				{
					Debug.Log("SR: open bonus chest, check next");
					CheckChest();
				}, ErrorHandler, ChestHelper.BonusChests);
			}
			else
			{
				Debug.Log("mingyu: video is not availble");
				AfterAllChests();
			}
		}
		else
		{
			Debug.Log("SR: no chests left");
			AfterAllChests();
		}
	}

	private void CheckSpecialOfferChest()
	{
		if (ChestHelper.HasChest(ChestHelper.SpecialOfferChests))
		{
			chestController.OpenChest(delegate(bool ok)
			{
				Debug.Log("SR: open chest, check next");
				if (ok)
				{
					// The opened offer chest is removed before recursing, so HasChest can
					// eventually return false and end the loop.
					ChestHelper.RemoveSpecialOfferChest();
					CheckSpecialOfferChest();
				}
				else
				{
					Debug.Log("ignore recursion, switched menus");
				}
			}, ErrorHandler, ChestHelper.SpecialOfferChests);
		}
		else
		{
			Debug.Log("SR: no chests left");
			AfterAllChests();
		}
	}

	/// <summary>
	/// Order is fixed: league progress, league up, experience, level up, what's new, login
	/// reminder, then back to the menu. Steps that show nothing call their callback at once.
	/// </summary>
	private void AfterAllChests()
	{
		experienceGain.SetActive(false);
		leagueProgressRoot.SetActive(false);
		LeagueProgessAnimation(delegate
		{
			Debug.Log("SR: league progress check");
			LeagueUpAnimation(delegate
			{
				Debug.Log("SR: league up check");
				ExperienceGainAnimation(delegate
				{
					Debug.Log("SR: experience check end");
					LevelUpAnimation(delegate
					{
						Debug.Log("SR: level up check end");
						CheckWhatsNew(delegate
						{
							Debug.Log("SR: whats new end");
							CheckAdditionalPopups(delegate
							{
								Debug.Log("SR: popups end");
								BackToMenu();
							});
						});
					});
				});
			});
		});
	}

	private void HideExperienceGain()
	{
		experienceGain.SetActive(false);
	}

	/// <summary>
	/// Hides the same panels StartRewards hides, except whatsNewRoot.
	/// </summary>
	public void OnDisable()
	{
		Debug.Log("disable race rewards menu");
		experienceGain.SetActive(false);
		stripe.gameObject.SetActive(false);
		chestRoot.SetActive(false);
	}

	public void BackToMenu()
	{
		// Syncs cached data to the server before leaving, on every exit path including errors.
		Singleton<NetCacheDataManager>.Instance.syncCacheDataToServer(false);
		Debug.Log("back to menu");
		experienceGain.SetActive(false);
		stripe.gameObject.SetActive(false);
		chestRoot.SetActive(false);
		if (whatsNewRoot != null)
		{
			whatsNewRoot.SetActive(false);
		}
		if (!(actionHandler != null))
		{
			return;
		}
		// Chooses the next menu after 0.3 s. The first matching branch wins: pending first-race
		// car unlock, then the tutorial main menu, then the tutorial garage, then career
		// menu-history cleanup, and otherwise the previous menu.
		ActionExtensions.Func(ActionExtensions.Delay(actionHandler, 0.3f), base.gameObject, delegate
		{
			if (CloudPlayerPrefs.Instance.GetInt("firstRace", 0) > 0)
			{
				CarManager.Instance._bIsShowFirstCarBuild = false;
				CarManager.Instance.SetUnlockedCarID(0);
				MenuStateController.Instance.OpenMenu(MenuState.CAR_UNLOCK);
				// Clearing the flag after opening the unlock screen makes this branch run once.
				CloudPlayerPrefs.Instance.SetInt("firstRace", 0);
				MenuTutorialController.Instance.InfocUploadTutorial(12);
			}
			else if (MenuTutorialController.Instance.isNeedGoToMainMenu())
			{
				MenuStateController.Instance.OpenMenu(MenuState.MAINMENU);
			}
			else if (MenuTutorialController.Instance.isNeedToOpenGarage())
			{
				CarManager.Instance.SetPreviousCar("Lancia");
				MenuStateController.Instance.OpenMenu(MenuState.GARAGE);
			}
			else if (MenuTutorialController.Instance.CheckTutorialCareerGiveCarOver())
			{
				// Removes the CAREER_PAGE entry from the menu-history list without opening a menu.
				// For example, with root A whose prev is B (CAREER_PAGE) whose prev is C, the loop
				// stops with linkedMenuItem2 = A and menuRoot = B, then sets A.prev = C. A career
				// page with no prev is left in place.
				if (MenuStateController.MenuRoot != null)
				{
					MenuStateController.LinkedMenuItem menuRoot = MenuStateController.MenuRoot;
					if (MenuStateController.MenuRoot.state == MenuState.CAREER_PAGE)
					{
						MenuStateController.MenuRoot = MenuStateController.MenuRoot.prev;
					}
					else
					{
						MenuStateController.LinkedMenuItem linkedMenuItem2;
						for (linkedMenuItem2 = MenuStateController.MenuRoot; menuRoot != null && menuRoot.state != MenuState.CAREER_PAGE; menuRoot = menuRoot.prev)
						{
							linkedMenuItem2 = menuRoot;
						}
						if (linkedMenuItem2 != menuRoot && menuRoot != null && linkedMenuItem2 != null && menuRoot.state == MenuState.CAREER_PAGE && menuRoot.prev != null)
						{
							linkedMenuItem2.prev = menuRoot.prev;
						}
					}
				}
			}
			else
			{
				MenuStateController.Instance.ReturnToPrevious();
			}
		});
	}

	private void ShowStripe()
	{
		// Runs only when the stripe exists and is hidden, so calls while it is visible do nothing.
		// It is placed at x = 1500 keeping its y, enabled after 0.1 s, and slid to x = 0 over 0.35
		// s.
		if (!(stripe == null) && !stripe.gameObject.activeInHierarchy)
		{
			Debug.Log("ShowStripe");
			stripe.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(1500f, stripe.GetComponent<RectTransform>().anchoredPosition.y, 0f);
			ActionExtensions.Enable(ActionExtensions.Delay(actionHandler, 0.1f), stripe.gameObject);
			ActionExtensions.MoveTo(actionHandler, stripe.gameObject, new Vector3(1500f, stripe.GetComponent<RectTransform>().anchoredPosition.y, 0f), new Vector3(0f, stripe.GetComponent<RectTransform>().anchoredPosition.y, 0f), 0.35f, Easing.EasingType.SINE_OUT);
		}
	}

	private bool ShouldShowExperience()
	{
		// Experience is shown only when the last grant was positive and a profile exists.
		if (ExperienceManager.Instance.GetExperienceLevel().lastExpGiven > 0)
		{
			return Profile.GetProfile() != null;
		}
		return false;
	}

	/// <summary>
	/// Slides the panel in from x = 1500 over 0.6 s, then after 3 s slides it and the stripe out to
	/// x = -1500. The 3.6 s callback is the 3 s hold plus the 0.6 s exit slide; it hides the panel
	/// and continues the chain.
	/// </summary>
	private void ExperienceGainAnimation(Action callback)
	{
		if (!ShouldShowExperience())
		{
			Debug.Log("no experience available");
			callback();
			return;
		}
		ShowStripe();
		leagueRoot.SetActive(false);
		chestRoot.SetActive(false);
		leagueProgressRoot.SetActive(false);
		experienceGain.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(1500f, 0f, 0f);
		ActionExtensions.Enable(ActionExtensions.Delay(actionHandler, 0.1f), experienceGain);
		ActionExtensions.MoveTo(actionHandler, experienceGain, new Vector3(1500f, 0f), new Vector3(0f, experienceGain.GetComponent<RectTransform>().anchoredPosition.y, 0f), 0.6f, Easing.EasingType.SINE_OUT);
		ActionExtensions.MoveTo(ActionExtensions.Delay(actionHandler, 3f), experienceGain, new Vector3(0f, experienceGain.GetComponent<RectTransform>().anchoredPosition.y, 0f), new Vector3(-1500f, experienceGain.GetComponent<RectTransform>().anchoredPosition.y, 0f), 0.6f, Easing.EasingType.SINE_OUT);
		ActionExtensions.MoveTo(ActionExtensions.Delay(actionHandler, 3f), stripe.gameObject, new Vector3(0f, stripe.GetComponent<RectTransform>().anchoredPosition.y, 0f), new Vector3(-1500f, stripe.GetComponent<RectTransform>().anchoredPosition.y, 0f), 0.6f, Easing.EasingType.SINE_OUT);
		ActionExtensions.Func(ActionExtensions.Delay(actionHandler, 3.6f), base.gameObject, delegate
		{
			experienceGain.SetActive(false);
			callback();
		});
		Debug.Log("show experience animation");
	}

	/// <summary>
	/// Passes straight through; the league progress step shows nothing.
	/// </summary>
	private void LeagueProgessAnimation(Action callback)
	{
		callback();
	}

	/// <summary>
	/// On league-up, the chain pauses here until OnClaimLeagueBonus calls the stored callback.
	/// </summary>
	private void LeagueUpAnimation(Action callback)
	{
		leagueUp = false;
		if (DidAdvanceToNextLeague())
		{
			leagueUp = true;
			leagueCallBack = callback;
			ShowLeagueUp();
			if (RaceRewardsController.OnLeagueUp != null)
			{
				RaceRewardsController.OnLeagueUp(LeagueManager.Instance.GetCurrentLeagueID());
			}
		}
		else
		{
			callback();
		}
	}

	/// <summary>
	/// The login reminder appears only after a level-up, only when neither login method has been
	/// used, and only when the loginRemind level in the contentUnlock JSON equals the current
	/// level. Otherwise the chain continues at once.
	/// </summary>
	private void CheckAdditionalPopups(Action callback)
	{
		bool loginPopupShown = false;
		if (levelUp)
		{
			string contentUnlockJson = CloudPlayerPrefs.SharedInstance.GetString("contentUnlock", string.Empty);
			SimpleJson.JsonObject json = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(contentUnlockJson);
			if (!AccountHelper.HasUsedFacebook && !AccountHelper.HasUsedSocial && MyExtensions.GetInt(MyExtensions.GetJson(json, "loginRemind"), "level", 0) == ExperienceManager.Instance.GetExperienceLevel().currentLevel)
			{
				loginPopupShown = true;
				ShowLoginPopup(callback);
			}
		}
		if (!loginPopupShown)
		{
			callback();
		}
	}

	public void ShowNamePopup(Action callback)
	{
		whatsNewRoot.SetActive(false);
		PopupController.Instance.ShowInput(ScriptLocalization.Get("PLAYER_NAME"), ScriptLocalization.Get("PLAYER_NAME_ENTER"), delegate(bool ok)
		{
			// Names need more than three characters and must pass the profanity filter: "abc" is
			// rejected, "abcd" can pass. A rejected name shows an error, then reopens this popup,
			// repeating until a valid name is entered.
			if (PopupController.LastInput.Length > 3 && ProfanityFilter.Instance.IsAcceptable(PopupController.LastInput))
			{
				ProfileMenuController.ChangeName(PopupController.LastInput);
				callback();
			}
			else
			{
				PopupController.Instance.ShowPlainText(ScriptLocalization.Get("ERROR"), ScriptLocalization.Get("PLAYER_NAME_ERROR"), delegate
				{
					ShowNamePopup(callback);
				});
			}
		}, true);
	}

	public void ShowLoginPopup(Action callback)
	{
		whatsNewRoot.SetActive(false);
		PopupController.Instance.ShowLogin(ScriptLocalization.Get("LOGIN_REMIND"), ScriptLocalization.Get("LOGIN_REMIND_INFO"), delegate
		{
			callback();
		});
	}

	private void CheckWhatsNew(Action callback)
	{
		Debug.Log("whats new check");
		WhatsNewController component = whatsNewRoot.GetComponent<WhatsNewController>();
		component.LoadWhatsNew();
		// Shows only after a level-up with something new. The chain continues when
		// WhatsNewController invokes the close callback.
		if (component.IsAnythingNew() && levelUp)
		{
			component.SetCloseCallback(callback);
			stripe.gameObject.SetActive(false);
			leagueRoot.SetActive(false);
			ActionExtensions.Func(ActionExtensions.Delay(actionHandler, 0.25f), base.gameObject, delegate
			{
				whatsNewRoot.SetActive(true);
				whatsNewRoot.GetComponent<BaseTransition>().AnimateIn(null);
				ShowParticles();
			});
		}
		else
		{
			callback();
		}
	}

	public void ShowLeagueUp()
	{
		Debug.Log("show league up");
		SoundManager.Instance.PlaySound("LEAGUE_UP");
		stripe.gameObject.SetActive(false);
		ActionExtensions.Func(ActionExtensions.Delay(actionHandler, 0.25f), base.gameObject, delegate
		{
			leagueRoot.SetActive(true);
			leagueRoot.GetComponent<BaseTransition>().AnimateIn(null);
			ShowParticles();
		});
	}

	public void OnClaimLeagueBonus()
	{
		// Animates the panel out, opens the league chest, and only then resumes the chain stored
		// by LeagueUpAnimation.
		leagueRoot.GetComponent<BaseTransition>().AnimateOut(delegate
		{
			leagueRoot.SetActive(false);
			chestController.OpenChest(delegate
			{
				Debug.Log("OnClaimLeagueBonus complete");
				leagueCallBack();
			}, ErrorHandler, ChestHelper.LeageUpChest);
		});
	}

	private void LevelUpAnimation(Action callback)
	{
		levelUp = false;
		if (DidGetLevel())
		{
			levelUp = true;
			levelUpCallBack = callback;
			// The level is reset before the event fires, so listeners receive the level read after
			// the reset.
			ExperienceManager.Instance.ResetLevel();
			ShowLevelUp();
			if (RaceRewardsController.OnLevelUp != null)
			{
				RaceRewardsController.OnLevelUp(ExperienceManager.Instance.GetExperienceLevel().currentLevel);
			}
		}
		else
		{
			callback();
		}
	}

	public void ShowLevelUp()
	{
		SoundManager.Instance.PlaySound("LEVEL_UP");
		stripe.gameObject.SetActive(false);
		ActionExtensions.Func(ActionExtensions.Delay(actionHandler, 0.25f), base.gameObject, delegate
		{
			levelRoot.SetActive(true);
			levelRoot.GetComponent<BaseTransition>().AnimateIn(null);
			ShowParticles();
		});
	}

	public void OnClaimLevelBonus()
	{
		levelRoot.GetComponent<BaseTransition>().AnimateOut(delegate
		{
			levelRoot.SetActive(false);
			Debug.Log("OnClaimLevelBonus");
			chestController.OpenChest(delegate
			{
				Debug.Log("OnClaimLevelBonus complete");
				levelUpCallBack();
			}, ErrorHandler, ChestHelper.LevelUpChest);
		});
	}

	public void ShowParticles()
	{
		// The integer Random.Range excludes its upper bound, so 20 to 29 particles are emitted.
		particles.Emit(UnityEngine.Random.Range(20, 30));
	}

	/// <summary>
	/// Same chain as AfterAllChests, minus the chest and league steps.
	/// </summary>
	public void CheckXPAfterPurchase()
	{
		experienceGain.SetActive(false);
		leagueProgressRoot.SetActive(false);
		ExperienceGainAnimation(delegate
		{
			Debug.Log("SR: experience check end");
			LevelUpAnimation(delegate
			{
				Debug.Log("SR: level up check end");
				CheckWhatsNew(delegate
				{
					Debug.Log("SR: whats new end");
					CheckAdditionalPopups(delegate
					{
						Debug.Log("SR: popups end");
						BackToMenu();
					});
				});
			});
		});
	}
}
