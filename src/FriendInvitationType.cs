// GENERATED SKELETON (game social) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public enum FriendInvitationType
{
    Friends,
    Lately,
    Team
}
