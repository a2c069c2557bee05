/*
 * Keeps recently played player ids in a JsonObject keyed by the id string, stored through
 * SystemSafety. SetLatelyPlayedRecord adds each id and persists the result once. A repeated id is
 * removed first so it is re-added at the end, and entries are trimmed when the limit is reached.
 * The first LatelyPlayeds ids are then published newest first as a Lately social event. ReadCache
 * must run first.
 */
using System.Collections.Generic;
using SimpleJson;
using U2;
using UnityEngine;

public class SocialLatelyPlayedCache
{
	private JsonObject _latelyPlayedCaches;

	public void ReadCache()
	{
		_latelyPlayedCaches = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(SystemSafety.GetValue<string>(SocialUtils.Key_LatelyPlayed));
	}

	public void GetLatelyPlayedPlayerDatas()
	{
		if (_latelyPlayedCaches != null && _latelyPlayedCaches.Count > 0)
		{
			// Keys are taken in stored order, up to the limit, then reversed so the most recent id
			// comes first.
			List<int> list = new List<int>();
			foreach (string key in _latelyPlayedCaches.Keys)
			{
				int playerId = _latelyPlayedCaches.GetInt(key);
				if (list.Count < SocialUtils.LatelyPlayeds)
				{
					list.Add(playerId);
				}
				Debugger.LogFormatColor("green", "显示玩过的玩家 id:{0}", playerId);
			}
			list.Reverse();
			if (list.Count > 0)
			{
				Singleton<SocialEvents>.Instance.AddSocialEvent(SocialEventType.Lately, list.ToArray());
			}
		}
	}

	private void SetLatelyPlayedRecord(int playerId)
	{
		if (_latelyPlayedCaches != null)
		{
			if (_latelyPlayedCaches.ContainsKey(playerId.ToString()))
			{
				Debugger.LogFormatColor("red", "移除已经存在的玩家 id:{0}", playerId);
				_latelyPlayedCaches.Remove(playerId.ToString());
			}
			// At or above the limit, entries are dropped from the front of the key order to make
			// room.
			if (_latelyPlayedCaches.Keys.Count >= SocialUtils.LatelyPlayeds)
			{
				int removed = 0;
				foreach (string key in _latelyPlayedCaches.Keys)
				{
					Debugger.LogFormatColor("red", "超过上限移除最早的 id:{0}", playerId);
					_latelyPlayedCaches.Remove(key);
					removed++;
					if (removed > _latelyPlayedCaches.Keys.Count - SocialUtils.LatelyPlayeds)
					{
						break;
					}
				}
			}
			// The object is rebuilt from the remaining entries before the new id is appended.
			JsonObject compacted = new JsonObject();
			foreach (KeyValuePair<string, object> pair in _latelyPlayedCaches)
			{
				compacted.Add(pair.Key, pair.Value);
			}
			_latelyPlayedCaches = compacted;
			Debugger.LogFormatColor("green", "添加玩家 id:{0}", playerId);
			_latelyPlayedCaches.Add(playerId.ToString(), playerId);
		}
		else
		{
			_latelyPlayedCaches = new JsonObject();
			Debugger.LogFormatColor("green", "首次添加玩家 id:{0}", playerId);
			_latelyPlayedCaches.Add(playerId.ToString(), playerId);
		}
	}

	public void SetLatelyPlayedRecord(List<int> playedIds)
	{
		for (int i = 0; i < playedIds.Count; i++)
		{
			SetLatelyPlayedRecord(playedIds[i]);
		}
		// Saved once after the whole batch, then republished.
		SystemSafety.SetValue(SocialUtils.Key_LatelyPlayed, _latelyPlayedCaches.ToString());
		GetLatelyPlayedPlayerDatas();
	}
}
