// GENERATED SKELETON (game debug console) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public static partial class CustomConsole
{
    public static void Log(string a0) { }
    public static void LogError(string a0) { }
}
