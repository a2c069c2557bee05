// GENERATED SKELETON (Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public partial struct ObscuredInt
    {
        public static implicit operator int(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt v) { return default; }
        public static implicit operator CodeStage.AntiCheat.ObscuredTypes.ObscuredInt(int v) { return default; }
    }
}

