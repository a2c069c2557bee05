// GENERATED SKELETON (game) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public enum ShopState
{
    COINS,
    DIAMONDS,
    KEYS,
    NONE,
    RECOMMENDED,
    SPECIALOFFER
}
