/************************************************
 * 类  名：FriendScrollInvitiation.cs
 * 描  述：好友邀请滚动视图
 ***********************************************/
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using CyvaVik;
using ZalreTra;
using System;
using I2.Loc;

/// <summary>
/// Invitation list that adds an online count and an empty-list notice to the base friend scroll.
/// </summary>
public class FriendScrollInvitiation : FriendScrollBase
{
    public Text friendOnline;
    public GameObject friendNoBody;

    /// <summary>
    /// Any nonzero status counts as online; e.g. 5 friends with 2 nonzero show the label followed
    /// by ":2/5".
    /// </summary>
    protected void SetFriendOnline()
    {
        var count = 0;
        for (int i = 0; i < _friends.Count; i++)
        {
            if (_friends[i].status != 0)
            {
                count++;
            }
        }
        friendOnline.text = string.Format("{0}:{1}", ScriptLocalization.Get("PLAYER_ONLINE_NUMBER"), string.Format("{0}/{1}", count, _friends.Count));
    }

    public override void InitFriendScroll(bool forceToTop = true)
    {
        // The base runs first, so the online count and empty notice use the freshly loaded list.
        base.InitFriendScroll(forceToTop);
        SetFriendOnline();
        friendNoBody.SetActive(_friends.Count > 0 ? false : true);
    }
}
