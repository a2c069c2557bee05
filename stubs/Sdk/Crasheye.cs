// GENERATED SKELETON (Crasheye crash-reporting SDK (global class; also imported as namespace by `using Crasheye;`)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public static partial class Crasheye
{
    public static void AddExtraData(string key, string value) { }
}
