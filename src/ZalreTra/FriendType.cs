// GENERATED SKELETON (ZalreTra social) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace ZalreTra
{
    public enum FriendType
    {
        Friends,
        Invite,
        Lately,
        Recommended,
        Team
    }
}

