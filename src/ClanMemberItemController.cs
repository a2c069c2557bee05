// GENERATED SKELETON (game UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class ClanMemberItemController : UnityEngine.MonoBehaviour
{
    public Action onClick;
    public dynamic playerName;
    public dynamic profileIcon;
    public dynamic rank;
}
