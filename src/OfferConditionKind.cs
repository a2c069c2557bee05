// GENERATED SKELETON (game) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public enum OfferConditionKind
{
    OUT_OF_COINS,
    OUT_OF_DIAMONDS
}
