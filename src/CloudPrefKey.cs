// GENERATED SKELETON (game) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public enum CloudPrefKey
{
    bundlepack1_coins,
    bundlepack1_diamonds
}
