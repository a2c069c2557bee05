// Which screen a rewarded video was started from.
public enum vedioFromWhere
{
    VEDIO_INIT,
    VEDIO_FROM_SHOP,
    VEDIO_FROM_GARAGE,
    VEDIO_FROM_RESULT,
    VEDIO_FROM_CAREER,
    VEDIO_RROM_DAYFIGHT,
    VEDIO_FROM_LEVELUP,
    VEDIO_FROM_LEAGUEUP,
    VEDIO_FROM_PAIWEI,
    VEDIO_FROM_SHENMI,
    VEDIO_FROM_SIGNIN
}
