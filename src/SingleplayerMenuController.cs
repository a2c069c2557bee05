/*
 * Single-player menu routing its buttons to the main, time trial, single race and career menus.
 */
using UnityEngine;
using I2.Loc;


public class SingleplayerMenuController : BaseMenuController {

	public GameObject loading;
	int botCount;

	public override void OnBackButton() {
		MenuStateController.Instance.OpenMenu(MenuState.MAINMENU);
	}

	public void OnTimeTrialButton() {
		MenuStateController.Instance.OpenMenu(MenuState.TIME_TRIAL);
	}

	public void OnSingleRaceButton() {
		MenuStateController.Instance.OpenMenu(MenuState.SINGLE_RACE);
	}

    public void OnCareerButton()
    {
        MenuStateController.Instance.OpenMenu(MenuState.CAREER);
	}

	/// <summary>
	/// Activates the loading object first, then starts the race directly, without a scene
	/// transition.
	/// </summary>
	public void LoadRace() {
		loading.SetActive(true);
		GameManager.SingleRace();
	}
}
