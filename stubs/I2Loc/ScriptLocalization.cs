// GENERATED SKELETON (I2 Localization (I2.Loc)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace I2.Loc
{
    public static partial class ScriptLocalization
    {
        public static string Get(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true) { return default; }
    }
}

