// GENERATED SKELETON (game analytics) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public static partial class InfocActivityPageAction
{
    public const int BuyReady = 0;
    public const int OpenPage = 1;
    public const int PreviewOk = 2;
}
