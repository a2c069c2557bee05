/*
 * Value type for one refusal window held as UTC timestamps. It is built either from the current
 * time plus a number of minutes, or from stored JSON that uses the same keys WriteToJson writes.
 */
using System;
using SimpleJson;
using U2;

public struct SocialRefuseInviteInfo
{
	private int _playerId;

	private long _startTimeStamp;

	private long _endTimeStamp;

	public SocialRefuseInviteInfo(int playerId, float refuseMinutes)
	{
		DateTime utcNow = DateTime.UtcNow;
		DateTime dateTime = utcNow.AddMinutes(refuseMinutes);
		_playerId = playerId;
		_startTimeStamp = TimeUtils.GetUtcTimeStamp(utcNow);
		_endTimeStamp = TimeUtils.GetUtcTimeStamp(dateTime);
	}

	public SocialRefuseInviteInfo(JsonObject jsonObject)
	{
		_playerId = jsonObject.GetInt("playerId");
		_startTimeStamp = jsonObject.GetLong("startTimeStamp");
		_endTimeStamp = jsonObject.GetLong("endTimeStamp");
	}

	public object WriteToJson()
	{
		return new JsonObject
		{
			{ "playerId", _playerId },
			{ "startTimeStamp", _startTimeStamp },
			{ "endTimeStamp", _endTimeStamp }
		};
	}

	/// <summary>
	/// Only the end stamp is checked; the window is active while the current UTC stamp is strictly
	/// below it.
	/// </summary>
	public bool BeInRefuseTime()
	{
		if (TimeUtils.GetUtcTimeStamp() < _endTimeStamp)
		{
			Debugger.LogFormatColor("red", "playerId = {0} 在拒接接受邀请的限制时间内.", _playerId);
			return true;
		}
		return false;
	}
}
