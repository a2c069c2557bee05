// GENERATED SKELETON (game analytics) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public static partial class InfocActivityId
{
    public const int RatingPage = 0;
    public const int RatingPageYes = 1;
}
