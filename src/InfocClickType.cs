// GENERATED SKELETON (game analytics) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public enum InfocClickType
{
    Click,
    View
}
