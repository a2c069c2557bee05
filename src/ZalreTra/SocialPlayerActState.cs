// GENERATED SKELETON (ZalreTra social [ns guessed]) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace ZalreTra
{
    public enum SocialPlayerActState
    {
        ONLINE
    }
}

