// GENERATED SKELETON (game analytics) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public static partial class InfocActivityActionId
{
    public const int NewHandGarageTalk = 0;
}
