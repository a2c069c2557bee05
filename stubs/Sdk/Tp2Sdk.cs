// GENERATED SKELETON (Tencent TP2 (ACE) anti-cheat SDK (global namespace)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class Tp2Sdk
{
    public static void Tp2UserLogin(int accountType, int worldId, string openId, string roleId) { }
}
