/*
 * Lists pending clan join requests. On enable, rows are drawn from the cached clan response, then
 * redrawn once ClanHelper.Refresh returns. A member is treated as a request when their permissions
 * value is 0.
 */
using System;
using SimpleJson;
using UnityEngine;

public class RequestMenuController : BaseMenuController
{
	public GameObject requestItemPrefab;

	public Transform contentRoot;

	private void Start()
	{
	}

	private void Update()
	{
		base.Update();
	}

	private void OnEnable()
	{
		UpdateInfo();
		ClanHelper.Refresh(delegate(Backend.JsonResponse ok)
		{
			UpdateInfo();
		});
	}

	private void UpdateInfo()
	{
		// When the player is in no clan, nothing is redrawn and existing rows stay.
		if (!ClanHelper.IsPlayerInClan())
		{
			return;
		}
		JsonObject latestResponse = ClanHelper.LatestResponse;
		JsonArray jsonArray = latestResponse.GetArray("members");
		// Old rows are cleared before rebuilding, so redraws never duplicate entries.
		Utils.RemoveChildren(contentRoot);
		for (int i = 0; i < jsonArray.Count; i++)
		{
			JsonObject jsonObject = (JsonObject)jsonArray[i];
			int permissions = jsonObject.GetInt("permissions", 0);
			if (permissions == 0)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(requestItemPrefab);
				gameObject.transform.SetParent(contentRoot, false);
				// DateTime.Parse throws on an empty or unparseable joined value, which stops the
				// rebuild partway.
				DateTime dateTime = DateTime.Parse(jsonObject.GetString("joined", string.Empty));
				gameObject.GetComponent<RequestItemController>().SetInfo(jsonObject.GetString("username", string.Empty), jsonObject.GetInt("player", 0), jsonObject.GetInt("rank", 0), dateTime.ToShortDateString());
			}
		}
	}

	public override void OnBackButton()
	{
		base.OnBackButton();
	}
}
