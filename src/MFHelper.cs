/*
 * Static getters for ad and bonus-box settings read through PriviFenSDKUtils. Every getter passes
 * the same function type and section, a string key, and a literal of its own return type. The
 * method names do not always match the keys, so search by key when tracing a setting.
 */
using UnityEngine;

public class MFHelper
{
    private const string SECTION = "AdvertisingStrategy";
    private const int FUNC_TYPE = 2;

    public static bool isShowBonusByVideoReady()
    {
		return PriviFenSDKUtils.Instance.getBooleanValue(FUNC_TYPE, SECTION, "show_bonusbox_by_video", true);
    }

    public static int getShowBonusInCareerIndex()
    {
		return PriviFenSDKUtils.Instance.getIntValue(FUNC_TYPE, SECTION, "show_bonusbox_in_career_index", 4);
    }

    public static int getBonusTimesEveryday()
    {
		return PriviFenSDKUtils.Instance.getIntValue(FUNC_TYPE, SECTION, "show_bonusbox_times_everyday", 3);
    }

    public static bool isShowBonusInFirstMatchEveryday()
    {
		return PriviFenSDKUtils.Instance.getBooleanValue(FUNC_TYPE, SECTION, "show_bonusbox_first_match_everyday", true);
    }

    public static int getWaitCommercialAdTime() 
    {
		return PriviFenSDKUtils.Instance.getIntValue(FUNC_TYPE, SECTION, "wait_commercial_ad_time", 10);
    }

    public static bool isRequestInterstitalInAppStart() 
    {
		return PriviFenSDKUtils.Instance.getBooleanValue(FUNC_TYPE, SECTION, "request_interstitial_in_appstart", true);
    }

    public static bool isRequestInterstitalBeforeRace()
    {
		// The keys in this group end in _in_race, _in_showend and _in_result, while the method
		// names say before race, at last show end and in result.
		return PriviFenSDKUtils.Instance.getBooleanValue(FUNC_TYPE, SECTION, "request_interstitial_in_race", true);
    }

    public static bool isRequestInterstialAtLastShowEnd()
    {
		return PriviFenSDKUtils.Instance.getBooleanValue(FUNC_TYPE, SECTION, "request_interstitial_in_showend", true);
    }

    public static bool isRequestInterstialInResult()
    {
		return PriviFenSDKUtils.Instance.getBooleanValue(FUNC_TYPE, SECTION, "request_interstitial_in_result", true);
    }

    public static int getInterstialRaceInterval()
    {
		return PriviFenSDKUtils.Instance.getIntValue(FUNC_TYPE, SECTION, "show_interstitial_interval_race", 1);
    }

    public static int getInterstialTimeInterval()
    {
		// Literal 90 goes with the time interval key and 1 with the race interval key above; no
		// unit is stated here.
		return PriviFenSDKUtils.Instance.getIntValue(FUNC_TYPE, SECTION, "show_interstitial_interval_time", 90);
    }

    public static bool isAddInterstialCountInRestart()
    {
		return PriviFenSDKUtils.Instance.getBooleanValue(FUNC_TYPE, SECTION, "add_interstitial_count_in_restart", true);
    }

    public static bool isAddInterstialCountInExit()
    {
		return PriviFenSDKUtils.Instance.getBooleanValue(FUNC_TYPE, SECTION, "add_interstitial_count_in_exit", true);
    }

    public static int getShowInterstialInCareerIndex()
    {
		return PriviFenSDKUtils.Instance.getIntValue(FUNC_TYPE, SECTION, "show_interstitial_in_career_index", 4);
    }

    public static int timeOfTimeoutOnloginIOS()
    {
        // This is the only key in the class written in camelCase rather than snake_case.
        return PriviFenSDKUtils.Instance.getIntValue(FUNC_TYPE, SECTION, "timeOfTimeoutOnloginIOS", 15);
    }



}
