// GENERATED SKELETON (game constants) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public static partial class GameDefine
{

    public enum SaleCategory
    {
        COMMON,
        FOOTBALL,
        FREE,
        IAP,
        RARE
    }
}
