// GENERATED SKELETON (Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public sealed partial class ObscuredString
    {
        public static implicit operator CodeStage.AntiCheat.ObscuredTypes.ObscuredString(string v) { return default; }
        public static implicit operator string(CodeStage.AntiCheat.ObscuredTypes.ObscuredString v) { return default; }
    }
}

