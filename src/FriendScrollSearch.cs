/*
 * Friend search page. SearchFriend clears the list, shows a spinning loading icon and sends the
 * search text to the backend. The callback turns each result into a BasePlayer and fills the
 * scroll list. If the request fails or returns nothing, a tip shows for two seconds and then the
 * search is cancelled. Results that arrive after the user has left the friend menu are ignored.
 * When the page is disabled, it asks the social service to unconcern every listed player.
 */
using System.Collections;
using System.Collections.Generic;
using CyvaVik;
using ZalreTra;
using UnityEngine;
using UnityEngine.UI;

public class FriendScrollSearch : FriendScrollBase
{
	public GameObject searching;
	public Image       searchImage;
	public GameObject searchTips;
	public Transform loadingIcon;

	protected override void OnDisable()
	{
		base.OnDisable();

		// Every time we closed the search friend page, unconcern the concern players.
		int[] playerIds = new int[_friends.Count];
		for (int i = 0; i < _friends.Count; i++)
		{
			playerIds[i] = _friends[i].playerId;
		}

		// Nothing is sent when the social client is not connected or the list is empty.
		if (SingletonMono<SocialClient>.Instance.IsConnect && playerIds.Length > 0)
		{
			Singleton<SocialFriend>.Instance.UnConcernPlayers(playerIds);
		}
	}

	public override void InitFriendScroll(bool forceToTop = true)
	{
		base.InitFriendScroll(forceToTop);
		loadingIcon.parent.gameObject.SetActive(false);
	}

	public override void SearchFriend(string searchText)
	{
		base.SearchFriend(searchText);

		// refresh list.
		ClearScrollData();
		SetFirstItem(0);
		loadingIcon.parent.gameObject.SetActive(true);
		Backend.Instance.Social_FindFriend(0, 100, searchText, OnSearchFriendsCallBack);
	}

	void Update()
	{
		if (_inSearchState)
		{
			// Spins the icon 480 degrees per second in the negative z direction for as long as
			// _inSearchState is set.
			loadingIcon.Rotate(new Vector3(0, 0, -Time.deltaTime * 480f));
		}
	}

	private void OnSearchFriendsCallBack(Backend.JsonResponse jsonResponse)
	{
		// This check comes before the loading icon is hidden, so a late response changes nothing
		// on screen.
		if (MenuStateController.Instance.CurrentMenuState != MenuState.FRIEND)
			return;

		if (jsonResponse.success)
		{
			loadingIcon.parent.gameObject.SetActive(false);
			SimpleJson.JsonArray data = jsonResponse.json.GetArray("data");
			List<BasePlayer> friends = new List<BasePlayer>();
			foreach (SimpleJson.JsonObject item in data)
			{
				BasePlayer friend = new BasePlayer();
				friend.Parse(item, SearchType.Global);
				friends.Add(friend);
			}

			// An empty result list is handled like a failed request and shows the tip.
			if (null != friends && friends.Count > 0)
			{
				ClearScrollData();
				for (int i = 0; i < friends.Count; i++)
				{
					SetScrollData(friends[i]);
				}
				SetFirstItem(0);
			}
			else
			{
				StartCoroutine(OnShowSearchTips());
			}
		}
		else
		{
			loadingIcon.parent.gameObject.SetActive(false);
			StartCoroutine(OnShowSearchTips());
		}
	}

	private IEnumerator OnShowSearchTips()
	{
		searchTips.SetActive(true);
		yield return new WaitForSeconds(2f);
		searchTips.SetActive(false);
		// Once the tip has shown for two seconds, the search state is reset through
		// CancleSearchFriend.
		CancleSearchFriend();
	}
}
