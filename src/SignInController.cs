/*
 * Builds the daily sign-in panel from the sign-in activity and lets the player collect today's
 * reward, either plainly or doubled after a video. OnEnable clears the send guard, runs setInfo to
 * fill one "Day" + i child per reward, and uploads an open event. A collect sends the reward
 * request at most once per opening. When ActivityManager raises OnReward for this activity,
 * setInfo runs again and the reward animation starts from the day slot it recorded, then the main
 * menu opens.
 */
using UnityEngine;

using DG.Tweening;


using I2.Loc;

using UnityEngine.UI;



public class SignInController : BaseMenuController
{
	/// <summary>
	/// Fetched again on each setInfo call; onReceviceClick and OnRewardCallBack read it, so they
	/// rely on OnEnable having run setInfo first.
	/// </summary>
	SignInActivity signActivity;
	ItemType rewardType;
	/// <summary>
	/// Set together with rewardType only for the current day's slot, and used as the start point of
	/// the reward animation.
	/// </summary>
	Vector3 rewardPos;

	/// <summary>
	/// Static, so every instance shares it; when true, or when the tutorial is not skipped, setInfo
	/// hides the video button on the first day.
	/// </summary>
	public static bool finishNewGuider=false;

	void Awake()
	{
		// Attached in Awake and removed in OnDestroy, so the handler stays attached while the
		// panel is disabled too.
		ActivityManager.OnReward += OnRewardCallBack;
	}

	void OnDestroy()
	{
		ActivityManager.OnReward -= OnRewardCallBack;
	}

	void OnEnable()
	{
		// Re-arms the collect guard each time the panel opens.
		isSendReward = false;
		setInfo();
		// Must follow setInfo, which assigns signActivity; the last argument is 1 here, while
		// collects send 2 or 3.
		Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.SignIn, InfocSignIn.GetSignInInfocDatas(signActivity.currentDayIndex,1));
	}

	void setInfo()
	{
		var AD_obj = Utils.CollectAllGameObjects(this.gameObject);

 		signActivity =SingletonMono<ActivityManager>.Instance.GetActivityInfoByType<SignInActivity>(ActivityType.SignIn);

		Text title_text = AD_obj["Bar"].transform.Find("Text").GetComponent<Text>();
		if(null!=title_text)
			title_text.text =ScriptLocalization.Get("DAILY_REWARDS");

		// Reward index i drives the child named "Day" + i, so reward 0 fills Day0 and takes the
		// DAY_1 label.
		for (int i = 0; i < signActivity.dayRewardList.Count; i++) {
			RewardData rewarddata = signActivity.dayRewardList[i];
			string day_implication = "Day" + i;
			var day_Obj = Utils.CollectAllGameObjects(AD_obj [day_implication]);

			Text start_text = day_Obj ["date"].GetComponent<Text> ();
			if (null != start_text) {
				string daynum = string.Format ("DAY_{0}", i + 1);
				start_text.text = ScriptLocalization.Get (daynum);
			}

			Text num_text = day_Obj ["money"].GetComponent<Text> ();
			if (null != num_text) {
				num_text.text=rewarddata.itemNum.ToString();
			}

			Image c_sprite = day_Obj ["coin"].GetComponent<Image> ();
			Image c_sprite2 = day_Obj ["show"].GetComponent<Image> ();
			// Gold uses the cash icon and picks the coin picture by amount: 999 gives smallCoins,
			// 1000 or more gives bigCoins. Types other than Gold and Diamond keep the prefab's
			// sprites.
			if (rewarddata.itemType == ItemType.Gold) {
				if (null != c_sprite) {
					c_sprite.sprite =Resources.Load("ItemIcon/cashIcon", typeof(Sprite)) as Sprite;
				}

				if (null != c_sprite2) {
					if(rewarddata.itemNum<1000)
						c_sprite2.sprite =Resources.Load("ItemIcon/smallCoins", typeof(Sprite)) as Sprite;
					else
						c_sprite2.sprite =Resources.Load("ItemIcon/bigCoins", typeof(Sprite)) as Sprite;
				}
			} else if(rewarddata.itemType == ItemType.Diamond) {
				if (null != c_sprite) {
					c_sprite.sprite =Resources.Load("ItemIcon/hardCurrency", typeof(Sprite)) as Sprite;
				}

				if (null != c_sprite2) {
					c_sprite2.sprite =Resources.Load("ItemIcon/smallDiamonds", typeof(Sprite)) as Sprite;
				}
			}

			if (null != c_sprite2) {
				Transform t = c_sprite2.transform.Find ("ShineParticles");
				if (null != t) {
					if(i==signActivity.currentDayIndex)
						t.gameObject.SetActive (true);
					else
						t.gameObject.SetActive (false);
				}
			}

			GameObject mask=day_Obj["receive_mask"];
			GameObject tomorrow=day_Obj["tomorrow"];
			GameObject button=day_Obj["button"];

			// If any of the three state objects is missing, the rest of this day's setup is
			// skipped, including the first-day check at the end.
			if(null==mask)
				continue;
			if(null==tomorrow)
				continue;
			if(null==button)
				continue;

			// Everything is hidden first and then shown by state. With currentDayIndex 2, days 0
			// and 1 get the mask, and day 2 gets the button, or the mask if already claimed. Day 3
			// shows the tomorrow note, and later days show nothing.
			mask.SetActive(false);
			tomorrow.SetActive(false);
			button.SetActive (false);

			if( i< signActivity.currentDayIndex){
				mask.SetActive(true);
			}
			else if( i == signActivity.currentDayIndex){
				if(signActivity.canReward){
					button.SetActive(true);
					VideoButton video = day_Obj ["ADButton"].GetComponent<VideoButton> ();
					if (null != video) {
						video.placementID = "SIGN_IN";
						video.SetVedioFrom (vedioFromWhere.VEDIO_FROM_SIGNIN);

						TMPro.TextMeshProUGUI text_double_1 = video.transform.Find ("Button content").Find ("x2").GetComponent<TMPro.TextMeshProUGUI>();						
						text_double_1.text = ScriptLocalization.Get ("SIGNED_COLLECT")+"x2";

						TMPro.TextMeshProUGUI text_double_2 = video.transform.Find ("VideoButton_count down").Find ("Button content").Find ("x2").GetComponent<TMPro.TextMeshProUGUI>();						
						text_double_2.text = ScriptLocalization.Get ("SIGNED_COLLECT")+"x2";
					}

					Button normalbutton = day_Obj["normal_Button"].GetComponent<Button>();
					Text normalbutton_text=normalbutton.transform.Find("Text").GetComponent<Text>();
					normalbutton_text.text=ScriptLocalization.Get("SIGNED_COLLECT");
					// Clearing first keeps repeated setInfo runs from stacking several
					// onReceviceClick handlers on the button.
					normalbutton.onClick.RemoveAllListeners();
					normalbutton.onClick.AddListener(onReceviceClick);
				}else{
					mask.SetActive(true);
				}
				// Recorded whether or not the reward can still be claimed, so the refresh after
				// claiming keeps the animation position.
				rewardType=rewarddata.itemType;
				rewardPos=AD_obj [day_implication].transform.position;
			}	else if(i==signActivity.currentDayIndex+1){
				Text tomorrow_text=tomorrow.transform.Find("Text").GetComponent<Text>();
				tomorrow_text.text=ScriptLocalization.Get("COMING_TOMORROW");
				tomorrow.SetActive(true);
			}

			if (i == 0) {
				bool is_finishnewguider =(CloudPlayerPrefs.Instance.GetInt ("TUTORIAL_1", 0)>0);
				if (finishNewGuider || !MenuTutorialController.Instance.SkipTutorial) {
					Transform vi= button.transform.Find ("ADButton").transform;
					vi.gameObject.SetActive (false);
				}
			}
		}
	}

	/// <summary>
	/// Set by the first accepted collect and cleared only in OnEnable, so a double click, or a
	/// click followed by onVideoSuccess, sends one request per opening.
	/// </summary>
	bool isSendReward=false;
	void onReceviceClick()
	{
		if (isSendReward)
			return;

		if(null==signActivity)
			return;
	
		isSendReward = true;
		signActivity.canReward = false;		

		// The second argument is 1 when cellReward is above 1, as onVideoSuccess sets it, and 0
		// otherwise.
		SingletonMono<ActivityManager>.Instance.OnSendActivityRewardRequest(new object[]{signActivity.id,signActivity.cellReward>1?1:0});

		// Analytics runs inside a try with an empty catch, so a failure there leaves the request
		// that was already sent in place.
		try{
			if (signActivity.cellReward > 1) {
				Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.SignIn, InfocSignIn.GetSignInInfocDatas(signActivity.currentDayIndex,3));
			} else {
				Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.SignIn, InfocSignIn.GetSignInInfocDatas(signActivity.currentDayIndex,2));
			}

			// The index is range-checked before the day's reward is read; gold reports kind 1,
			// diamond kind 2, and other types report nothing.
			if(!Utils.ListIsNullOrEmpty(signActivity.dayRewardList) && signActivity.currentDayIndex>=0 && signActivity.currentDayIndex<signActivity.dayRewardList.Count){
				RewardData d=signActivity.dayRewardList[signActivity.currentDayIndex];
				if(null!=d ){	
					if (d.itemType == ItemType.Gold)
						Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.Economy, InfocEconomy.GetEconomyInfocDatas(1,d.itemNum,string.Empty,0,string.Empty,15));					 
					else if(d.itemType == ItemType.Diamond){
						Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.Economy, InfocEconomy.GetEconomyInfocDatas(2,d.itemNum,string.Empty,0,string.Empty,15));					 
					}					
				}			
			}
		}
		catch
		{

		}
	}

	//被观看视频回调
	public void onVideoSuccess()
	{
		// A cellReward of 2 makes onReceviceClick send the doubled flag and the code 3 event.
		signActivity.cellReward=2;
		onReceviceClick();
	}


	private void OnRewardCallBack(int iActivityID)
	{
		// Rewards for other activities are ignored.
		if (iActivityID == signActivity.id)
		{
			signActivity.canReward = false;
			setInfo();

			// rewardPos and rewardType come from the setInfo call just above.
			MenuStateController.Instance.PlayRewardAni(rewardPos,rewardType, ()=>{
				MenuStateController.Instance.OpenMenu(MenuState.MAINMENU);
			});

		}
	}

	void OnDisable()
	{

	}
}
