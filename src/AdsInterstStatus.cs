// GENERATED SKELETON (game ads) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public enum AdsInterstStatus
{
    None
}
