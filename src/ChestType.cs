// GENERATED SKELETON (game) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public enum ChestType
{
    BONUS,
    SACK
}
