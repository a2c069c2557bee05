/*
 * Shared string and number constants for the activity code: cache keys, shared table names,
 * opening-level keys, store product ids, show-flag keys and the car used by the football activity.
 * Activities compare Product.definition.id against the product id fields and take their cacheKey
 * from the activity key fields, so changing a value here changes which store or server data they
 * match.
 */
using I2.Loc;

public class ActivityUtils {
    /// <summary>
    /// These values are assigned to BaseActivity.cacheKey in each subclass's SetActivityCacheInfo;
    /// PayActivity uses Key_Activity_Pay and FootBallWorldCupActivity uses
    /// Key_Activity_FootBallWorldCup.
    /// </summary>
    public static readonly string Key_Activity_Pay = "activities";
    public static readonly string Key_Activity_SignIn = "sign";
    public static readonly string Key_Activity_SpecialOffer = "SuperDiscountPack";
    public static readonly string Key_Activity_FootBallWorldCup = "footBallWorldCup";

    public static readonly string Key_Table_Share_SpecialOffer = "SuperDiscountPackTable";
    public static readonly string Key_Table_Share_Chest = "ChestTable";
    public static readonly string Key_Table_Share_PartsPool = "PartsPoolTable";
    public static readonly string Key_Table_Share_Parts = "PartsTable";

    public static readonly string Key_ActivityOpeningLevel_Pay = "ActivityOpeningLevel_Pay";
    public static readonly string Key_ActivityOpeningLevel_FootBall = "ActivityOpeningLevel_FootBall";

    /// <summary>
    /// PayActivity ignores any purchase response whose product id differs from this value.
    /// </summary>
    public static readonly string Key_ProductId_Pay = "bundlepack2";

    public static readonly string Key_ProductId_SpecialOffer_Pack1 = "arctic_arena_gift";
    public static readonly string Key_ProductId_SpecialOffer_Pack2 = "countryside_cruising_gift";
    public static readonly string Key_ProductId_SpecialOffer_Pack3 = "desert_run_gift";
    public static readonly string Key_ProductId_SpecialOffer_Pack4 = "dirt_track_derby_gift";
    public static readonly string Key_ProductId_SpecialOffer_Pack5 = "raceway_rumble_gift";
    public static readonly string Key_ProductId_SpecialOffer_Pack6 = "offroad_trials_gift";
    public static readonly string Key_ProductId_SpecialOffer_Pack7 = "harbor_cup_gift";
    public static readonly string Key_ProductId_SpecialOffer_Pack8 = "champion_league_gift";
    public static readonly string Key_ProductId_SpecialOffer_Pack9 = "hall_of_legends_gift";

    public static readonly string Key_ProductId_FootBall_AE86 = "ninja_pack";
    public static readonly string Key_ProductId_AE86 = "ninja_car";

    public static readonly string Key_PayActivity_Show = "Key_PayActivity_Show";        //支付. 显示
    public static readonly string Key_FootBallActivity_Show = "Key_FootBallActivity_Show";  //世界杯. 显示

    public static readonly string Key_SpecialOffer_Cache = "Key_SuperDiscountPack_LocalRecord";

    /// <summary>
    /// FootBallWorldCupActivity passes this name to CarManager.GetCarByName to find the car it
    /// unlocks.
    /// </summary>
    public static readonly string FootBallWorldCup_CarName = "AE86";
    public static readonly int[] FootBallWorldCup_CarSkins = new int[] { 0, 3, 4 };
}
