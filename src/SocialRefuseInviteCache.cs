/*
 * Persists a map from player id string to a refusal window stored as JSON. Each add and removal
 * writes the whole map back through SystemSafety. Expired windows are deleted only when
 * IsPlayerInRefuseTime finds them, and that deletion is also saved.
 */
using SimpleJson;
using U2;
using UnityEngine;

public class SocialRefuseInviteCache
{
	private JsonObject _refuseInviteCaches;

	public void ReadCache()
	{
		_refuseInviteCaches = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(SystemSafety.GetValue<string>(SocialUtils.Key_Social_Refuse_Invite));
	}

	public bool IsPlayerInRefuseTime(int playerId)
	{
		if (_refuseInviteCaches != null && _refuseInviteCaches.ContainsKey(playerId.ToString()))
		{
			JsonObject json = _refuseInviteCaches.GetJson(playerId.ToString());
			SocialRefuseInviteInfo socialRefuseInviteInfo = new SocialRefuseInviteInfo(json);
			if (socialRefuseInviteInfo.BeInRefuseTime())
			{
				return true;
			}
			Debugger.LogFormatColor("yellow", "玩家ID = {0} 已经超过了拒绝邀请的时间，从拒绝列表中移除.", playerId);
			// Lazy cleanup: an expired entry is removed and saved at lookup time, and the player
			// counts as not refused.
			_refuseInviteCaches.Remove(playerId.ToString());
			SystemSafety.SetValue(SocialUtils.Key_Social_Refuse_Invite, _refuseInviteCaches.ToString());
			return false;
		}
		return false;
	}

	public void AddPlayerInRefuseInvite(int playerId, float refuseMinutes)
	{
		Debugger.LogFormatColor("yellow", "添加玩家id = {0} 到拒绝接受好友邀请的列表中.", playerId);
		SocialRefuseInviteInfo socialRefuseInviteInfo = new SocialRefuseInviteInfo(playerId, refuseMinutes);
		if (_refuseInviteCaches != null)
		{
			if (_refuseInviteCaches.ContainsKey(playerId.ToString()))
			{
				// Re-adding a player replaces the window, restarting it from now.
				_refuseInviteCaches[playerId.ToString()] = socialRefuseInviteInfo.WriteToJson();
			}
			else
			{
				_refuseInviteCaches.Add(playerId.ToString(), socialRefuseInviteInfo.WriteToJson());
			}
		}
		else
		{
			_refuseInviteCaches = new JsonObject();
			_refuseInviteCaches.Add(playerId.ToString(), socialRefuseInviteInfo.WriteToJson());
		}
		SystemSafety.SetValue(SocialUtils.Key_Social_Refuse_Invite, _refuseInviteCaches.ToString());
	}

	public void RemovePlayerFromRefuseInvite(int playerId)
	{
		if (_refuseInviteCaches != null && _refuseInviteCaches.ContainsKey(playerId.ToString()))
		{
			Debugger.LogFormatColor("yellow", "将玩家id = {0} 从拒绝接受好友邀请的列表中移除.", playerId);
			_refuseInviteCaches.Remove(playerId.ToString());
			SystemSafety.SetValue(SocialUtils.Key_Social_Refuse_Invite, _refuseInviteCaches.ToString());
		}
	}
}
