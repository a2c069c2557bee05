/*
 * Tracks a count that refills by one per fixed interval up to a cap, for five kinds chosen by the
 * constructor argument. The count is never stored live: getValue derives it from lastValue, the
 * whole intervals elapsed since lastUpdate, and extraValue, clamped to maxValue. setValue and
 * tryUse spend from it and move lastUpdate so that partial progress toward the next unit is kept.
 * An infinite mode makes tryUse succeed without spending. parse restores state from JSON and
 * getResponseData writes it back, with elapsed and remaining times recomputed at write time.
 */
using UnityEngine;
using SimpleJson;
using System;

public class IntervalHandler
{
	/// <summary>
	/// Kind codes passed to the constructor; any other number leaves intervalSeconds and maxValue
	/// at 0.
	/// </summary>
	public static int ChestBoost = 1;
	public static int FreeDisconnect = 0;
	public static int FreeDiamonds = 2;
	public static int BonustChect = 3;
	public static int OpenChestVideos = 4;
	
	public long intervalSeconds;
	/// <summary>
	/// Seconds from getTimestamp at which lastValue was true; getValue counts refills from here.
	/// </summary>
	public long lastUpdate;
	public long lastValue;
	public long maxValue;
	public long timeSpent;
	public bool didChange;
	public bool infiniteValue;
	/// <summary>
	/// Kept in raw U2.TimeUtils.GetTimeStamp units, not seconds, since setInfiniteValue adds
	/// minutes*60*1000 to it. Zero means infinite mode has no end.
	/// </summary>
	public long infiniteValueEnds;
	public long infiniteTimeLeft;
	/// <summary>
	/// Uses that tryUse spends before the regular count; getValue adds them but still clamps to
	/// maxValue.
	/// </summary>
	public int extraValue;
	
	public static int FreeDisconnectMaxValue = 3;
	public static int ChestBoostMaxValue = 5;
	public static int FreeDiamondsMaxValue = 3; 
	public static int BonustChectMaxValue = 3;
	public static int OpenChestVideosMaxValue = 5;
	
	/// <summary>
	/// Refill periods in seconds: 604800 is 7 days, 5400 is 90 minutes, 28800 is 8 hours and 18000
	/// is 5 hours.
	/// </summary>
	public static int FreeDisconnectIntervalSeconds = 604800;
	public static int ChestBoostIntervalSeconds = 5400;
	public static int FreeDiamondsIntervalSeconds = 28800;
	public static int BonustChectIntervalSeconds = 28800;
	public static int OpenChestVideosIntervalSeconds = 18000;
	
	public IntervalHandler (int kind)
	{
		if (kind == IntervalHandler.FreeDisconnect) {
			//免费断线
			intervalSeconds = IntervalHandler.FreeDisconnectIntervalSeconds;
			maxValue = IntervalHandler.FreeDisconnectMaxValue;
		} else if (kind == IntervalHandler.ChestBoost) {
			intervalSeconds = IntervalHandler.ChestBoostIntervalSeconds;
			maxValue = IntervalHandler.ChestBoostMaxValue;
		} else if (kind == IntervalHandler.FreeDiamonds) {
			//免费钻石
			intervalSeconds = IntervalHandler.FreeDiamondsIntervalSeconds;
			maxValue = IntervalHandler.FreeDiamondsMaxValue;
		} else if (kind == IntervalHandler.BonustChect) {
			//额外奖励
			intervalSeconds = IntervalHandler.BonustChectIntervalSeconds;
			maxValue = IntervalHandler.BonustChectMaxValue;
		}
		else if (kind == IntervalHandler.OpenChestVideos) {
			//开宝箱获得视频次数
			intervalSeconds = IntervalHandler.OpenChestVideosIntervalSeconds;
			maxValue = IntervalHandler.OpenChestVideosMaxValue;
		}
		
		// A new handler starts full, with the refill clock at now.
		lastUpdate = getTimestamp ();
		lastValue = maxValue;
		timeSpent = getTimeSpent ();
	}
	
	public bool canUseNotification()
	{
		if(extraValue > 0 || infiniteValue)
		{
			return false;
		}
		if(this.getValue() >= maxValue)
		{
			return false;
		}
		// didChange is set by setValue; a full counter, or one with extras or infinite mode, never
		// reports it.
		return didChange;
	}
	
	long getTimestamp ()
	{
		// Divides the platform timestamp by 1000; lastUpdate, intervalSeconds and timeSpent are
		// all in these units.
		return U2.TimeUtils.GetTimeStamp() / 1000;
	}
	
	public long getNextUpdate()
	{
		// Adds the rest of the current interval to now. With intervalSeconds 5400 and 7000 seconds
		// spent, 7000 % 5400 = 1600, so the next refill is 3800 seconds away.
		return getTimestamp () + (intervalSeconds - getTimeSpent () % intervalSeconds);
	}
	
	public long getTimeLeft ()
	{
		return getNextUpdate () - getTimestamp ();
	}
	
	public long getTimeSpent ()
	{
		return getTimestamp () - lastUpdate;
	}
	
	/// <summary>
	/// The bonus-chest cap is taken from PriviFenSDKUtils before the fields are read, so it applies
	/// to every handler kind.
	/// </summary>
	public void parse (JsonObject json)
	{
		// 修改成服务器下发
		IntervalHandler.BonustChectMaxValue = PriviFenSDKUtils.Instance.getBonusTimesEveryday();
		Debug.Log("lihua : 云端下发 神秘礼盒次数" + IntervalHandler.BonustChectMaxValue);
		
		lastUpdate = json.GetLong ("lastUpdate", 0);
        // A lastUpdate in the future is pulled back to now, so timeSpent is not negative after
        // parsing.
        if (lastUpdate > getTimestamp())
        {
            lastUpdate = getTimestamp();
        }
		lastValue = json.GetLong ("lastValue", 0);
		// economy overwrites maxValue and intervalSeconds from the static constants right after
		// parse; intervalSeconds itself is not read here.
		maxValue = json.GetLong ("maxValue", 0);
		timeSpent = getTimeSpent ();
		infiniteValue = json.GetBool ("infiniteValue", false);
		// When the key is missing, 0 marks infinite mode, if set, as having no end.
		if(json.ContainsKey ("infiniteValueEnds")){
			infiniteValueEnds = json.GetLong ("infiniteValueEnds", 0);
		} else {
			infiniteValueEnds = 0;
		}
		// Turns off an infinite mode whose end time has passed, before the cached time left is
		// computed.
		checkInfiniteValue();
		extraValue = json.GetInt ("extraValue", 0);
		
		infiniteTimeLeft = getInfiniteTimeLeft();
	}
	
	public void setInfiniteValue(int minutes)
	{
		// An endless infinite mode (end 0) is kept as is; only a timed one is extended or
		// replaced.
		if(infiniteValue && infiniteValueEnds == 0)
		{
			return;
		}
		long val = minutes * 60 * 1000;
		infiniteValue = true;
		// A timed grant adds to an end that is still in the future, and otherwise counts from now.
		// Minutes 0 makes the mode endless.
		if(minutes != 0){
			if(infiniteValueEnds > U2.TimeUtils.GetTimeStamp()){
				infiniteValueEnds += val;
			} else {
				infiniteValueEnds = U2.TimeUtils.GetTimeStamp() + val;
			}
		} else {
			infiniteValueEnds = 0;
		}
		// The counter is refilled to the cap, so it is full when infinite mode lapses.
		lastValue = maxValue;
		infiniteTimeLeft = getInfiniteTimeLeft ();
	}
	
	public long getInfiniteTimeLeft()
	{
		// The difference is divided as a long before becoming a double, so Floor changes nothing.
		// An end 90500 units ahead gives 90, and an expired end gives a negative number.
		double temp = (infiniteValueEnds - U2.TimeUtils.GetTimeStamp()) / 1000;
		return (long)Math.Floor(temp);
	}
	
	public void checkInfiniteValue()
	{
		if(infiniteValue && infiniteValueEnds != 0 && U2.TimeUtils.GetTimeStamp() > infiniteValueEnds)
		{
			infiniteValue = false;
		}
	}
	
	public long getValue()
	{
		long temp = getTimeSpent();
		// Integer division gives the whole intervals elapsed. With 12000 seconds spent and
		// intervalSeconds 5400, 2 units have refilled, so lastValue 1 yields 3, capped at
		// maxValue.
		double restored = temp / intervalSeconds;
		
		long val = lastValue + extraValue + (long)Math.Floor(restored);
		
		return Math.Min(val, maxValue);
	}
	
	public void setValue(long value)
	{
		// Reaching or holding the cap restarts the clock, since no refill can be pending.
		if(getValue() >= maxValue || value >= maxValue)
		{
			lastUpdate = getTimestamp ();
		}
		else if(getTimeSpent () >= intervalSeconds)
		{
			// getTimeLeft is intervalSeconds minus spent % intervalSeconds, so this sets
			// lastUpdate to now minus that remainder. For example, 7000 seconds spent at 5400 per
			// unit puts lastUpdate 1600 seconds back. Whole intervals are dropped because the
			// value passed in already counts them, while the partial one is kept.
			lastUpdate = getTimestamp () - (intervalSeconds - getTimeLeft());
		}
		else if(lastUpdate > getTimestamp ())
		{
			lastUpdate = getTimestamp ();
		}
		
		// In the remaining case lastUpdate is left as is, so progress toward the next unit
		// survives the spend.
		lastValue = value;
		timeSpent = getTimeSpent ();
		
		didChange = true;
	}
	
	public bool tryUse(long count)
	{
		// Infinite mode succeeds without spending anything.
		if(infiniteValue)
		{
			return true;
		}
		
		// One extra is spent per call, whatever count is asked.
		if(extraValue > 0)
		{
			extraValue--;
			return true;
		}
		
		// A count of 0 always succeeds; a shortfall changes nothing and returns false.
		long currentValue = getValue();
		if(currentValue >= count)
		{
			setValue(currentValue - count);
			return true;
		}
		return false;
	}
	
	public long getFullTime()
	{
		long time = getTimestamp();
		long value = getValue ();
		if(value < maxValue)
		{
			time += getTimeLeft ();
		}
		// Example: maxValue 5, value 2, 3800 seconds left in the current interval and 5400 per
		// unit gives now + 3800 + 2 * 5400. When already full, amountLeft is -1 and the result is
		// now minus one interval.
		long amountLeft = maxValue - value - 1;
		time += amountLeft * intervalSeconds;
		return time;
	}
	
	public JsonObject getResponseData()
	{
		// timeSpent and infiniteTimeLeft are recomputed for the moment of writing. parse reads
		// back none of them, nor intervalSeconds or didChange.
		return new JsonObject
		{
			{"intervalSeconds", intervalSeconds},
			{"lastUpdate", lastUpdate},
			{"lastValue", lastValue},
			{"maxValue", maxValue},
			{"timeSpent", getTimeSpent()},
			{"didChange", didChange},
			{"infiniteValue", infiniteValue},
			{"infiniteValueEnds", infiniteValueEnds},
			{"infiniteTimeLeft", getInfiniteTimeLeft()},
			{"extraValue", extraValue}
		};
	}
}
