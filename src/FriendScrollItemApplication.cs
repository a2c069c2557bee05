/*
 * Shows one incoming friend request. After the base class fills in the head, level and name, it
 * sets the request message and the league art for the player's rank. The yes and no buttons accept
 * or refuse the request through the SocialFriend singleton, and a toast reports the result.
 * Tapping the head loads that player's profile from the backend, closes the friend-application
 * submenu and opens the profile menu. Awake adds the listeners and OnDestroy removes them, and
 * both call the base versions first so the head button is wired as well.
 */
using I2.Loc;
using ZalreTra;
using UnityEngine;
using UnityEngine.UI;

public class FriendScrollItemApplication : FriendScrollItemBase
{
	public Text messageText;
	public Image leagueGFX;
	public Image leagueIcon;
	public Button noButton;
	public Button yesButton;

	protected override void Awake()
	{
		base.Awake();
		noButton.onClick.AddListener(OnRefusedFriend);
		yesButton.onClick.AddListener(OnAgreeFriend);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		noButton.onClick.RemoveListener(OnRefusedFriend);
		yesButton.onClick.RemoveListener(OnAgreeFriend);
	}

	public override void SetData(object data)
	{
		base.SetData(data);

		// When the reason carries the [em] markers, the text between them is used as a
		// localization key. For example, "[em]KEY[/em]" splits into just {"KEY"} because empty
		// entries are dropped, and that first piece is localized.
		if (_player.inviteReason.Contains("[em]", "[/em]"))
		{
			string[] reasonStr = _player.inviteReason.Split(new[] {"[em]", "[/em]"}, System.StringSplitOptions.RemoveEmptyEntries);
			messageText.text = ScriptLocalization.Get(reasonStr[0]);
		}
		else
		{
			messageText.text = _player.inviteReason;
		}

		// No league art is set when no league matches the rank, and each image is optional, so a
		// prefab without league art still works.
		LeagueDef leagueDef = LeagueManager.Instance.GetLeague(_player.rank);
		if (null != leagueDef)
		{
			if (null != leagueGFX)
			{
				leagueGFX.sprite = leagueDef.leagueGFX;
			}

			if (null != leagueIcon)
			{
				leagueIcon.sprite = leagueDef.leagueIcon;
			}
		}
	}

	private void OnRefusedFriend()
	{
		// AddFriendNO takes an array of ids, so a single refusal is wrapped in a one-element
		// array.
		if (Singleton<SocialFriend>.Instance.AddFriendNO(new[]{_player.playerId}))
		{
			SubMenuStateController.Instance.OpenSubMenu(SubMenuState.TOAST, null, ToastColor.Write, ScriptLocalization.Get("FRIENDS_MESSAGE_SUCCES"));
		}
		else
		{
			SubMenuStateController.Instance.OpenSubMenu(SubMenuState.TOAST, null, ToastColor.Write, ScriptLocalization.Get("FRIENDS_MESSAGE_FAILURE"));
		}
	}

	private void OnAgreeFriend()
	{
		// Accepting is blocked once the friend count reaches SocialUtils.LocalFriends, and a red
		// limit toast is shown instead.
		if (Singleton<SocialFriend>.Instance.GetSocialFriendCount(FriendType.Friends) < SocialUtils.LocalFriends)
		{
			if (Singleton<SocialFriend>.Instance.AddFriendOK(_player.playerId))
			{
				SubMenuStateController.Instance.OpenSubMenu(SubMenuState.TOAST, null, ToastColor.Write, ScriptLocalization.Get("FRIENDS_MESSAGE_SUCCES"));
			}
			else
			{
				SubMenuStateController.Instance.OpenSubMenu(SubMenuState.TOAST, null, ToastColor.Write, ScriptLocalization.Get("FRIENDS_MESSAGE_FAILURE"));
			}
		}
		else
		{
			SubMenuStateController.Instance.OpenSubMenu(SubMenuState.TOAST, null, ToastColor.Red, ScriptLocalization.Get("FRIENDS_LIMIT_TOAST"));
		}
	}

	protected override void OnHeadButton()
	{
		if (_player == null)
			return;

		// Differs from the base head-button flow only in closing the friend-application submenu
		// before the profile menu opens.
		Backend.Instance.GetPlayerProfile(_player.deviceID, BackendHelper.Create(BackendHelper.PopupSettings.LOADING_WITH_CANCEL, json =>
		{
			if (_player.deviceID == MyPlayer.Me.DeviceID)
			{
				ProfileData.ProfileToShow = null;
			}
			else
			{
				SimpleJson.JsonObject playerData = json.GetJson("profile");
				// Copies economy.xp into an "exp" field on the profile object before the Profile
				// is built from it.
				playerData["exp"] = playerData.GetJson("economy").GetJson("xp");

				ProfileData.ProfileToShow = new Profile(playerData);
			}

			SubMenuStateController.Instance.CloseSubMenu(SubMenuState.FRIEND_APPLICATION, null);
			MenuStateController.Instance.OpenMenu(MenuState.PROFILE);
		}, "LOADING_PROFILE", "WAITING_FOR_SERVER", null));
	}
}
