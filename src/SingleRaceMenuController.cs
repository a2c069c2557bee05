/*
 * Single-race menu whose buttons open the single, garage, track select or options menus. The start
 * button animates the menu out and then goes through a scene transition into
 * GameManager.SingleRace.
 */
using UnityEngine;

public class SingleRaceMenuController : BaseMenuController{

	void Start(){
	}

	public void OnEnable(){

	}

	public override void OnBackButton() {
		MenuStateController.Instance.OpenMenu(MenuState.SINGLE);
	}

	public void OnGarageButton() {
		MenuStateController.Instance.OpenMenu(MenuState.GARAGE);
	}

	public void OnTrackButton() {
		MenuStateController.Instance.OpenMenu(MenuState.TRACK_SELECT);

	}

	public void OnStartRaceButton(){	
		AnimateOut (() => {
			LoadRace();
		});

		// Runs right after AnimateOut starts, not after it ends; an interstitial is requested only
		// when the remote flag allows it and none is loaded yet.
		bool is_prefetch_ad=CMPlaySDKUtils.Instance.isRequestInterstitalBeforeRace();		
		Debug.Log("tester : 云端下发 是否在进游戏的时候拉插屏 "+is_prefetch_ad);
		if(is_prefetch_ad && MyAdManager.Instance.nativeInterstitialIsLoaded()==false){
			MyAdManager.Instance.RequestNativeInterstitial();
		}
	}

	public void OnSettingsButton() {
		MenuStateController.Instance.OpenMenu(MenuState.SINGLE_RACE_OPTIONS);
	}

	public void LoadRace() {
		VallaNex.SceneTransitionController.Instance.SceneTransitionIn(() => {
			GameManager.SingleRace();
		});
	}

}
