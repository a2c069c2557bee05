// Stand-in for the maker's cloud-config SDK wrapper: no device or cloud, so every setting answers its default.
public class PriviFenSDKUtils
{
    public static PriviFenSDKUtils Instance = new PriviFenSDKUtils();

    const int FuncType = 2;
    const string Section = "AdvertisingStrategy";

    public static class SingletonHolder
    {
        // The Android activity context; there is no Android device.
        public static UnityEngine.AndroidJavaObject instance_context;
    }

    // A cloud value for (funcType, section, key); with nothing fetched every lookup gives its default.
    public int getIntValue(int funcType, string section, string key, int defaultValue)
    {
        return defaultValue;
    }

    public bool getBooleanValue(int funcType, string section, string key, bool defaultValue)
    {
        return defaultValue;
    }

    public int getBonusTimesEveryday() { return getIntValue(FuncType, Section, "show_bonusbox_times_everyday", 3); }
    public int getShowBonusInCareerIndex() { return getIntValue(FuncType, Section, "show_bonusbox_in_career_index", 4); }
    public bool isShowBonusByVideoReady() { return getBooleanValue(FuncType, Section, "show_bonusbox_by_video", true); }
    public int getShowDoubleGiftIndex() { return getIntValue(FuncType, Section, "show_double_gift_index", 2); }
    public int getShowDoubleGiftMCCABTest() { return getIntValue(FuncType, Section, "show_double_gift_mcc_abtest", 0); }
    public int getRoomPlayCountDown() { return getIntValue(FuncType, Section, "room_play_countdown", 10); }
    public int getShowMultiHandHideCondition() { return getIntValue(FuncType, Section, "show_multi_hand_hide_rank", 3); }
    // No ad network: no interstitial before a race.
    public bool isRequestInterstitalBeforeRace() { return getBooleanValue(FuncType, Section, "request_interstitial_before_race", false); }
    // Memory limit in MB (1 GB) at or below which loaded prefabs are not cached.
    public long getLimitResMemory() { return getIntValue(FuncType, Section, "limit_res_memory", 1024); }
}
