// GENERATED SKELETON (game) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public enum SubMenuState
{
    FOOTBALL_WORLDCUP,
    FRIEND_APPLICATION,
    FUNCTION_OPEN,
    PAY_ACTIVITY,
    SOCIAL_NOTICE,
    TOAST,
    VERSION_CHANGE
}
