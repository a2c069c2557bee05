/************************************************
 * 类  名：FriendScrollFriends.cs
 * 描  述：好友滚动视图
 ***********************************************/
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using CyvaVik;
using System.Collections;
using ZalreTra;
using System;

/// <summary>
/// Friends list: adds an empty-list notice, a local name search, and buttons for applications and
/// for sharing an invite.
/// </summary>
public class FriendScrollFriends : FriendScrollBase
{
    public Button applicationButton;
    public Button invitationButton;

    public GameObject searchTips;
    public GameObject friendNoBody;

    protected override void Awake()
    {
        base.Awake();
        applicationButton.onClick.AddListener(OnApplicationButton);
        invitationButton.onClick.AddListener(OnInvitationButton);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        applicationButton.onClick.RemoveListener(OnApplicationButton);
        invitationButton.onClick.RemoveListener(OnInvitationButton);
    }

    public override void InitFriendScroll(bool forceToTop = true)
    {
        base.InitFriendScroll(forceToTop);
        // The no-friends notice shows only when the rebuilt list is empty.
        friendNoBody.SetActive(_friends.Count > 0 ? false : true);
    }

    public override void SearchFriend(string searchText)
    {
        base.SearchFriend(searchText);
        // Matching is a case-sensitive substring test on userName; FindAll returns an empty list,
        // not null, when nothing matches.
        var searchPlayers = _friends.FindAll(bp => bp.userName.Contains(searchText));
        if (null != searchPlayers && searchPlayers.Count > 0)
        {
            ClearScrollData();
            for (int i = 0; i < searchPlayers.Count; i++)
            {
                SetScrollData(searchPlayers[i]);
            }
            SetFirstItem(0);
        }
        else
        {
            // With no match, the coroutine shows the tip briefly and then rebuilds the full list.
            StartCoroutine(OnShowSearchTips());
        }
    }

    IEnumerator OnShowSearchTips()
    {
        ClearScrollData();
        SetFirstItem(0);
        searchTips.gameObject.SetActive(true);
        // After two seconds the tip hides, and InitFriendScroll(true) clears the search state and
        // reloads the full list from the top.
        yield return new WaitForSeconds(2);
        searchTips.gameObject.SetActive(false);
        InitFriendScroll(true);
    }

    private void OnApplicationButton()
    {
        Singleton<SocialEvents>.Instance.AddSocialEvent(SocialEventType.Invite);
        // Opening applications also clears the friend-invite red dot and logs an invite event.
        Singleton<RedDotManager>.Instance.ClearRedDotKeyMark(RedDotKey.FriendInvite);
        SubMenuStateController.Instance.OpenSubMenu(SubMenuState.FRIEND_APPLICATION);
    }

    private void OnInvitationButton()
    {
        // Both share arguments are empty strings.
        EvriRixLoginReceive.Instance.OnSendShareMessage(string.Empty, string.Empty);
    }
}
