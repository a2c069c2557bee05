// GENERATED SKELETON (game) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public static partial class ApplicationUtils
{
    public static void KillApplication() { }
}
