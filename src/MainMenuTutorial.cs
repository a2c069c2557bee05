/*
 * Keeps a career hint, a multiplayer hint and its hand in step with tutorial, menu and progress
 * state. ShowHintObj runs once on enable and then every half second from a coroutine. Hints are
 * only changed while this object is active in the hierarchy and the tutorial controller is not
 * open.
 */
using UnityEngine;
using VallaNex;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class MainMenuTutorial : MonoBehaviour {

	public GameObject careerHintObj;
	public GameObject multiHintObj;
	public GameObject multiHindHand;
	public bool tabButton;

	void OnEnable() {

		ShowHintObj();

		StopCoroutine(WaitTime());
		StartCoroutine(WaitTime());
	}

	public void ShowHintObj() {
		if (!gameObject.activeInHierarchy) {
			return;
		}

		if (!MenuTutorialController.Instance.isOpen) {
			if (careerHintObj != null) {
				int levelStarCount = LevelManager.Instance.GetTrackStarsByShowId(MenuTutorialController.Instance.CareerHindLevel);

				// When tabButton is false the menu-state test passes; when it is true, the career
				// hint also needs both MAINMENU and SINGLE closed.
				bool b = tabButton ? !MenuStateController.Instance.isOpen(MenuState.MAINMENU) && !MenuStateController.Instance.isOpen(MenuState.SINGLE) : true;
				bool result = levelStarCount <= 0 && b && !MenuTutorialController.Instance.uiTalk.gameObject.activeInHierarchy;

				if (careerHintObj.gameObject.activeInHierarchy != result) {
					careerHintObj.gameObject.SetActive(result);
				}
			}
			if (multiHintObj != null) {
				
				bool b = tabButton ? !MenuStateController.Instance.isOpen(MenuState.MULTI) : true;
				bool r = MenuTutorialController.Instance.CheckMultiHintShow() && b;

				if (multiHintObj.gameObject.activeInHierarchy != r) {
					multiHintObj.gameObject.SetActive(MenuTutorialController.Instance.CheckMultiHintShow() && b);
				}
				// The hand is only toggled while the multi hint is visible, and shows when the
				// player's rank is below the SDK-supplied threshold.
				if (multiHindHand != null && multiHintObj.gameObject.activeInHierarchy) {
					multiHindHand.gameObject.SetActive(PlayerHelper.GetRank < PriviFenSDKUtils.Instance.getShowMultiHandHideCondition());
				}
			}
		}
	}

	/// <summary>
	/// Each pass starts a fresh copy of itself, so the check repeats every 0.5 s until the
	/// GameObject is deactivated or destroyed.
	/// </summary>
	IEnumerator WaitTime() {
		yield return new WaitForSeconds(0.5f);
		ShowHintObj();
		StartCoroutine(WaitTime());
	}
}
