// GENERATED SKELETON (game analytics) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public static partial class InfocActivityType
{
    public const int RatingContinue = 0;
}
