/*
 * Shows the clan held in the static clanJson: the name, tag, score, average rank, icon, member
 * count and one row per member. It also picks which action buttons to show. The caller must set
 * clanJson before the menu is enabled, because OnEnable reads it straight away. GetClanStatus
 * compares clanJson with ClanHelper.LatestResponse, which holds the local player's own clan
 * membership, and OnEnable uses the result to toggle the join and leave buttons. RemovePlayer
 * edits clanJson's "players" array in place, and the UI only reflects that the next time OnEnable
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ClanProfileMenuController : BaseMenuController
{
	/// <summary>
	/// Decides which buttons are visible: CAN_JOIN and CLAN_FULL show the join button, MY_OWN_CLAN
	/// shows the leave button, and ALREADY_IN_CLAN shows neither.
	/// </summary>
	public enum ClanStatus
	{
		CAN_JOIN,
		CLAN_FULL,
		ALREADY_IN_CLAN,
		MY_OWN_CLAN
	}

	public static SimpleJson.JsonObject clanJson = null;

	public Image iconBG;
	public Image icon;
	public Text clanName;
	public TextMeshProUGUI clanTag;
	public TextMeshProUGUI memberText;
	public TextMeshProUGUI clanScore;
	public TextMeshProUGUI clanAvgRank;
	public Transform memberRoot;
	public GameObject clanMemberItemPrefab;
	public GameObject joinButton;
	public GameObject leaveButton;

	private void Start()
	{
	}

	private void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Removes only the first entry whose "id" matches and then stops. If nothing matches, the
	/// array is left unchanged. The member text and rows are not updated here.
	/// </summary>
	public static void RemovePlayer(int id)
	{
		SimpleJson.JsonArray array = clanJson.GetArray("players");
		Debug.Log("array" + array.ToString());
		for (int i = 0; i < array.Count; i++)
		{
			SimpleJson.JsonObject jsonObject = (SimpleJson.JsonObject)array[i];
			if (jsonObject.GetInt("id", 0) == id)
			{
				array.Remove(jsonObject);
				Debug.Log("removed player from list");
				break;
			}
		}
	}

	public ClanStatus GetClanStatus()
	{
		int viewedClanId = clanJson.GetInt("clanId", 0);
		int ownClanId = ClanHelper.LatestResponse.GetInt("clanId", 0);
		bool isPlayerInClan = ClanHelper.LatestResponse.GetBool("isPlayerInClan", false);
		// Stays 0 unless the local profile id is found in the "members" list of the own-clan
		// response. A player whose permissions are 0 is then handled like a player with no clan.
		int permissions = 0;
		if (isPlayerInClan)
		{
			SimpleJson.JsonArray array = ClanHelper.LatestResponse.GetArray("members");
			for (int i = 0; i < array.Count; i++)
			{
				SimpleJson.JsonObject jsonObject = (SimpleJson.JsonObject)array[i];
				int memberId = jsonObject.GetInt("player", 0);
				int myId = Profile.GetProfile().root.GetInt("id", 0);
				if (memberId > 0 && myId > 0 && memberId == myId)
				{
					permissions = jsonObject.GetInt("permissions", 0);
					break;
				}
			}
		}
		// Checks are ordered so that membership is decided before capacity; a player with
		// permissions who is in another clan never reaches the CLAN_FULL check.
		if (isPlayerInClan && viewedClanId > 0 && ownClanId > 0 && viewedClanId == ownClanId && permissions > 0)
		{
			return ClanStatus.MY_OWN_CLAN;
		}
		if (isPlayerInClan && permissions > 0)
		{
			return ClanStatus.ALREADY_IN_CLAN;
		}
		// Full when the player count has reached the size, e.g. 20 players with "clanSize" 20. If
		// "clanSize" is missing, it defaults to 0, so any count is treated as full.
		if (clanJson.GetArray("players").Count >= clanJson.GetInt("clanSize", 0))
		{
			return ClanStatus.CLAN_FULL;
		}
		return ClanStatus.CAN_JOIN;
	}

	private void OnEnable()
	{
		Debug.Log(clanJson);
		clanName.text = clanJson.GetString("name", string.Empty);
		clanTag.text = Utils.GetTag(clanJson.GetString("tag", string.Empty));
		clanScore.text = clanJson.GetString("clanScore", string.Empty);
		clanAvgRank.text = clanJson.GetInt("avgRank", 0).ToString();
		SimpleJson.JsonObject iconJson = clanJson.GetJson("icon");
		iconBG.color = ChatItem.HexToColor(iconJson.GetString("color", "FF0000"));
		icon.sprite = MenuStateController.Instance.clanIcons[iconJson.GetInt("iconID", 0)];
		SimpleJson.JsonArray array = clanJson.GetArray("players");
		memberText.text = I2.Loc.ScriptLocalization.Get("MEMBERS") + ": " + clanJson.GetArray("players").Count + " / " + clanJson.GetString("clanSize", string.Empty);
		// Existing rows are first copied into a list and only then destroyed.
		List<GameObject> list = new List<GameObject>();
		for (int i = 0; i < memberRoot.childCount; i++)
		{
			list.Add(memberRoot.GetChild(i).gameObject);
		}
		for (int j = 0; j < list.Count; j++)
		{
			UnityEngine.Object.Destroy(list[j]);
		}
		for (int k = 0; k < array.Count; k++)
		{
			SimpleJson.JsonObject jsonObject = (SimpleJson.JsonObject)array[k];
			// Only players with permissions above 0 get a row, and 10 or more adds the Admin
			// suffix. The header count above still counts every entry in "players".
			if (jsonObject.GetInt("permissions", 0) > 0)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(clanMemberItemPrefab);
				gameObject.transform.SetParent(memberRoot, false);
				ClanMemberItemController cm = gameObject.GetComponent<ClanMemberItemController>();
				cm.playerName.text = clanTag.text + " " + jsonObject.GetString("username", "Player");
				if (jsonObject.GetInt("permissions", 0) >= 10)
				{
					cm.playerName.text += " (Admin)";
				}
				cm.rank.text = jsonObject.GetString("rank", "0");
				// Copied into locals declared inside the loop so each row's click handler keeps
				// its own device and id.
				string dev = jsonObject.GetString("device", string.Empty);
				int playerID = jsonObject.GetInt("id", 0);
				cm.onClick = delegate
				{
					Backend.Instance.GetPlayerProfile(dev, BackendHelper.Create(BackendHelper.PopupSettings.LOADING_WITH_CANCEL, delegate(SimpleJson.JsonObject json)
					{
						// Viewing yourself clears ProfileToShow. Any other player gets a Profile
						// built from the returned "profile", with "exp" first copied from
						// economy.xp.
						if (playerID == MyPlayer.Me.ID)
						{
							ProfileData.ProfileToShow = null;
						}
						else
						{
							SimpleJson.JsonObject json2 = json.GetJson("profile");
							json2["exp"] = json2.GetJson("economy").GetJson("xp");
							ProfileData.ProfileToShow = new Profile(json2);
						}
						MenuStateController.Instance.OpenMenu(MenuState.PROFILE);
					}, I2.Loc.ScriptLocalization.Get("LOADING_PROFILE"), "WAITING_FOR_SERVER"));
				};
				Profile.GetProfilePic(jsonObject.GetJson("profile").GetString("facebook", string.Empty), jsonObject.GetJson("profile").GetString("social", string.Empty), delegate(Sprite sprite)
				{
					// The picture loads asynchronously, so the row may already be destroyed. A
					// destroyed Unity component compares equal to null, and that case is skipped.
					if (sprite != null && cm != null)
					{
						cm.profileIcon.sprite = sprite;
					}
				}, ProfilePictureSize.SMALL);
			}
		}
		ClanStatus clanStatus = GetClanStatus();
		joinButton.SetActive(clanStatus == ClanStatus.CAN_JOIN || clanStatus == ClanStatus.CLAN_FULL);
		leaveButton.SetActive(clanStatus == ClanStatus.MY_OWN_CLAN);
	}

	public override void OnBackButton()
	{
		base.OnBackButton();
	}

	public void OnRequestToJoin()
	{
		Debug.Log("request to join clan");
		Debug.Log("Join clan");
		// Sends the viewed clan's id. On success the join button is hidden, so the request is not
		// sent twice from this screen.
		ClanHelper.Join(clanJson.GetInt("clanId", 0), BackendHelper.Create(BackendHelper.PopupSettings.LOADING, delegate
		{
			PopupController.Instance.ShowPlainText(I2.Loc.ScriptLocalization.Get("JOIN_CLAN"), I2.Loc.ScriptLocalization.Get("REQUEST_SENT"));
			joinButton.SetActive(false);
		}, "LOADING", "WAITING_FOR_SERVER"));
	}

	public void OnLeaveClan()
	{
		// Leaves only after the player confirms. On success the buttons are swapped, and closing
		// the result popup goes back through OnBackButton.
		PopupController.Instance.ConfirmationPopup(I2.Loc.ScriptLocalization.Get("LEAVE_CLAN"), I2.Loc.ScriptLocalization.Get("LEAVE_CLAN_CONFIRM"), delegate(bool confirmOk)
		{
			if (confirmOk)
			{
				Debug.Log("leave clan");
				ClanHelper.Leave(BackendHelper.Create(BackendHelper.PopupSettings.LOADING, delegate
				{
					PopupController.Instance.ShowPlainText(I2.Loc.ScriptLocalization.Get("LEAVE_CLAN"), I2.Loc.ScriptLocalization.Get("LEFT_CLAN"), delegate
					{
						OnBackButton();
					});
					leaveButton.SetActive(false);
					joinButton.SetActive(true);
				}, "LOADING", "WAITING_FOR_SERVER"));
			}
		});
	}
}
