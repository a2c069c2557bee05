// GENERATED SKELETON (game config) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public static partial class GameConfig
{
    public static bool DevelopOption;
    public static dynamic GetHttpUrl(dynamic a0) { return default; }
    public static dynamic GetSocketUrl(dynamic a0) { return default; }
    public static float otherCarMass;
}
