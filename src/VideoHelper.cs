/*
 * Grants the free-video reward: FreeDiamonds is called when the video completes, and only its
 * response callback logs the economy event and raises onRewarded.
 */
using UnityEngine;
using UnityEngine.UI;

public class VideoHelper : MonoBehaviour {
	public Button.ButtonClickedEvent onRewarded;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnFreeVideoCompleted(){
		EconomyHelper.FreeDiamonds(json =>{
			OnDiamondsReceived(json);
		});
	}

	public void OnDiamondsReceived(Backend.JsonResponse json){
		Debug.Log("diamonds received");

		// The reported amount is the cloud value videoReward, 5 when unset.
		int videoReward = CloudPlayerPrefs.SharedInstance.GetInt("videoReward", 5);

		Singleton<InfocManager>.Instance.InfocUpLoad(
			InfocType.Economy,
			InfocEconomy.GetEconomyInfocDatas(
				InfocMoneyName.GOLD,
				videoReward,
				string.Empty,
				0,
				"freeDiamonds",
				8));

		if(onRewarded != null){
			onRewarded.Invoke();
		}
	}
}
