/*
 * Drives the main menu: it wires the pay and football activity buttons for its lifetime, chooses
 * which of those two entry buttons is visible, routes menu buttons to menu states, and asks for
 * confirmation before quitting on back. While enabled it listens for activity refreshes and menu
 * opening changes. When an opening transition ends it tries, in order, the tutorial check, a
 * pending replacement purchase, a version-change check and finally the activity the manager wants
 * shown. Enabling also marks the social state as in the lobby and syncs cached data to the server.
 */
using UnityEngine;
using UnityEngine.UI;
public class MainMenuController : BaseMenuController
{
    public MainMenuPayActivity mainMenuPayActivity;
    public MainMenuFootBallWorldCup mainMenuFootBallWorldCup;
    public MainMenuTutorial mainMenuTutorial;
    
    /// <summary>
    /// Button listeners are added in Awake and removed in OnDestroy rather than on enable and
    /// disable, so toggling the menu neither drops them nor adds them twice.
    /// </summary>
    private void Awake()
    {
        mainMenuPayActivity.AddListener();
        mainMenuFootBallWorldCup.AddListener();
    }

    private void OnDestroy()
    {
        mainMenuPayActivity.RemoveListener();
        mainMenuFootBallWorldCup.RemoveListener();
    }

    public override void OnBackButton()
    {
        // On confirm, crash-report extra data is recorded and the cloud prefs are saved before the
        // application is killed.
        PopupController.Instance.ConfirmationPopup(I2.Loc.ScriptLocalization.Get("EXIT_SKIDSTORM"),
                                  I2.Loc.ScriptLocalization.Get("CONFIRM_EXIT"),
                                  delegate (bool ok)
                                  {
                                      if (ok)
                                      {
                                          Crasheye.AddExtraData("exit", "ok");
                                          CloudPlayerPrefs.Instance.Save();
                                          ApplicationUtils.KillApplication();
                                      }
                                  }, true);
    }

    public void OnEnable()
    {
        // These subscriptions are paired with the removals in OnDisable; without the removals,
        // each re-enable would add another call to the handlers.
        ActivityManager.OnRefresh += OnShowActivity;
        MenuStateController.onOpeningStateChange += onOpeningChange;
        Singleton<ZalreTra.SocialPlayer>.Instance.ActState = ZalreTra.SocialState.InLobby;
        Singleton<NetCacheDataManager>.Instance.syncCacheDataToServer(false);

        // Called directly so the entry buttons match the current data without waiting for a
        // refresh event.
        OnShowActivity();
    }

    private void OnDisable()
    {
        ActivityManager.OnRefresh -= OnShowActivity;
        MenuStateController.onOpeningStateChange -= onOpeningChange;

        // Stops the football countdown's repeating update, which OnShowTime started.
        mainMenuFootBallWorldCup.OnCancelTime();
    }

    private void OnShowActivity()
    {
        // The football button takes precedence, so at most one entry button is visible; when
        // football is shown, OnShowPayButton is not called at all.
        int playerLevel = EconomyHelper.Level;
        if (mainMenuFootBallWorldCup.OnShowFootBallButton(playerLevel))
        {
            mainMenuPayActivity.gameObject.SetActive(false);
            mainMenuFootBallWorldCup.gameObject.SetActive(true);
            mainMenuFootBallWorldCup.OnShowTime();
        }
        else if (mainMenuPayActivity.OnShowPayButton(playerLevel))
        {
            mainMenuPayActivity.gameObject.SetActive(true);
            mainMenuFootBallWorldCup.gameObject.SetActive(false);
        }
        else
        {
            mainMenuPayActivity.gameObject.SetActive(false);
            mainMenuFootBallWorldCup.gameObject.SetActive(false);
        }
    }

    public void onOpeningChange(bool opening)
        {
            // Acts only once the opening transition has finished and this menu is active in the
            // hierarchy.
            if (!opening && base.gameObject.activeInHierarchy)
            {
                // With no tutorial instance, or a skipped tutorial, the later checks run instead.
                if (null != MenuTutorialController.Instance && !MenuTutorialController.Instance.SkipTutorial)
                {
                    MenuTutorialController.Instance.CheckTutorialMenuTabButton();
                }
                else if (InappManager.Instance.IsReplacementOrder())
                {
                    InappManager.Instance.OnDealPurchase();
                }
                else if(!VersionChangeManager.Instance.OnCheckVersionChange())
                {
                    switch (ActivityManager.Instance.GetShowActivity())
                    {
                        case ActivityType.Pay:
                            SubMenuStateController.Instance.OpenSubMenu(SubMenuState.PAY_ACTIVITY);
                            break;
                        case ActivityType.SignIn:
                            MenuStateController.Instance.OpenMenu(MenuState.SIGNIN);
                            break;
                        case ActivityType.FootBallWorldCup:
                            SubMenuStateController.Instance.OpenSubMenu(SubMenuState.FOOTBALL_WORLDCUP);
                            break;
                        // With no activity to show, the tutorial check runs if an instance exists,
                        // and an activity data request is sent with 0.
                        case ActivityType.None:
                            if (null != MenuTutorialController.Instance)
                            {
                                MenuTutorialController.Instance.CheckTutorialMenuTabButton();
                            }
                            ActivityManager.Instance.OnSendActivityDatasRequest(0);
                            break;
                    }
                }
            }
        }

public void OnMultiplayerButton()
	{
		MenuStateController.Instance.OpenMenu(MenuState.MULTI);
	} // OnMultiplayerButton()

	public void OnCareerButton()
	{
		MenuStateController.Instance.OpenMenu(MenuState.CAREER);
	} // OnCareerButton()

	public void OnDailyChallengeButton()
	{
		MenuStateController.Instance.OpenMenu(MenuState.DAILY_CHALLENGE);
	} // OnDailyChallengeButton()

	public void OnOptionsButton()
	{
		MenuStateController.Instance.OpenMenu(MenuState.OPTIONS);
	} // OnOptionsButton()

	public void OnGarageButton()
	{
		// The previous car is reset before the garage opens.
		CarManager.Instance.ResetPreviousCar();
		MenuStateController.Instance.OpenMenu(MenuState.GARAGE);
	} // OnGarageButton()
}
