// GENERATED SKELETON (game) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public enum InappType
{
    AE86,
    Activity,
    Normal
}
