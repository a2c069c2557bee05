// GENERATED SKELETON (game input) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public static partial class CtrlModeSelect
{
    public static bool isTouch;
}
