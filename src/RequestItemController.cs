/*
 * Shows one pending clan join request with accept and reject buttons. SetInfo stores the name and
 * id the buttons use. Each button sends a backend call under a loading popup; on status "ok" it
 * shows a confirmation and destroys this row. An id of zero or less makes both buttons do nothing.
 */
using I2.Loc;
using SimpleJson;
using TMPro;
using UnityEngine;

public class RequestItemController : MonoBehaviour
{
	public GameObject acceptButton;

	public TextMeshProUGUI text;

	public TextMeshProUGUI timestamp;

	private int playerID;

	private string playerName;

	private void Update()
	{
		// Rechecked every frame, so the accept button disappears as soon as the member count
		// reaches the clan size from the latest response.
		acceptButton.SetActive(ClanHelper.GetMemberCount() < ClanHelper.LatestResponse.GetInt("clanSize", 0));
	}

	public void SetInfo(string playerName, int playerID, int trophyCount, string timestamp)
	{
		this.playerName = playerName;
		this.playerID = playerID;
		text.text = string.Format(I2.Loc.ScriptLocalization.Get("CLAN_REQUEST_TO_JOIN"), playerName)+" (" + trophyCount;
		this.timestamp.text = timestamp;
	}

	public void OnAcceptButton()
	{
		if (playerID > 0)
		{
			// Accepting sets the player's permissions to 3. RequestMenuController lists only
			// members with permissions 0 as requests, so an accepted player leaves that list.
			ClanHelper.SetPlayerPermissions(playerID, 3, BackendHelper.Create(BackendHelper.PopupSettings.LOADING, delegate(JsonObject json)
			{
				if (json.GetString("status", string.Empty) == "ok")
				{
					Debug.Log("succesfully accepted to clan");
					PopupController.Instance.ShowPlainText(I2.Loc.ScriptLocalization.Get("JOIN_REQUEST"), string.Format(I2.Loc.ScriptLocalization.Get("CLAN_ACCEPTED"), playerName));
					Destroy(this.gameObject);
				}
			}, "LOADING", "WAITING_FOR_SERVER"));
		}
	}

	public void OnRejectButton()
	{
		if (playerID > 0)
		{
			// Rejecting a request kicks the pending member.
			ClanHelper.KickPlayer(playerID, BackendHelper.Create(BackendHelper.PopupSettings.LOADING, delegate(JsonObject json)
			{
				if (json.GetString("status", string.Empty) == "ok")
				{
					Debug.Log("succesfully kicked from clan");
					PopupController.Instance.ShowPlainText(I2.Loc.ScriptLocalization.Get("JOIN_REQUEST"), string.Format(I2.Loc.ScriptLocalization.Get("REJECTED"), playerName));
					Destroy(this.gameObject);
				}
			}, "LOADING", "WAITING_FOR_SERVER"));
		}
	}
}
