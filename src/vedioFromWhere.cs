// GENERATED SKELETON (game ads) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public enum vedioFromWhere
{
    VEDIO_FROM_CAREER,
    VEDIO_FROM_GARAGE,
    VEDIO_FROM_LEAGUEUP,
    VEDIO_FROM_LEVELUP,
    VEDIO_FROM_PAIWEI,
    VEDIO_FROM_RESULT,
    VEDIO_FROM_SHENMI,
    VEDIO_FROM_SHOP,
    VEDIO_FROM_SIGNIN,
    VEDIO_INIT,
    VEDIO_RROM_DAYFIGHT
}
