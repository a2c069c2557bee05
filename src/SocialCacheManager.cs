/*
 * Singleton front for the recently-played and refused-invite caches. OnSingletonInit creates both
 * and loads their stored contents, so every other method relies on initialisation having run
 * first. Each public method forwards straight to one cache.
 */
using System.Collections.Generic;
using U2;
using UnityEngine;

public class SocialCacheManager : Singleton<SocialCacheManager>
{
	private SocialLatelyPlayedCache _socialLatelyPlayedCache;

	private SocialRefuseInviteCache _socialRefuseInviteCache;

	public override void OnSingletonInit()
	{
		base.OnSingletonInit();
		_socialLatelyPlayedCache = new SocialLatelyPlayedCache();
		_socialLatelyPlayedCache.ReadCache();
		_socialRefuseInviteCache = new SocialRefuseInviteCache();
		_socialRefuseInviteCache.ReadCache();
	}

	public void GetLatelyPlayedPlayerDatas()
	{
		_socialLatelyPlayedCache.GetLatelyPlayedPlayerDatas();
	}

	public void SetLatelyPlayedRecord(List<int> playedIds)
	{
		_socialLatelyPlayedCache.SetLatelyPlayedRecord(playedIds);
	}

	public bool IsPlayerInRefuseTime(int playerId)
	{
		return _socialRefuseInviteCache.IsPlayerInRefuseTime(playerId);
	}

	/// <summary>
	/// Without an explicit length, a refusal lasts five minutes.
	/// </summary>
	public void AddPlayerInRefuseInvite(int playerId, float refuseMinutes = 5f)
	{
		_socialRefuseInviteCache.AddPlayerInRefuseInvite(playerId, refuseMinutes);
	}

	public void RemovePlayerFromRefuseInvite(int playerId)
	{
		_socialRefuseInviteCache.RemovePlayerFromRefuseInvite(playerId);
	}
}
