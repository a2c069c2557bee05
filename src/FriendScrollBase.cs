/*
 * Base for friend scroll lists. It fills the scroll from SocialFriend's list for its friendType
 * and, for types that need it, calls ConcernPlayers for every listed player. _concernPlayers
 * records those ids, while _newPlayers and _removePlayers queue changes that InitFriendScroll
 * applies after each rebuild. A new TCP connection resends the whole list. Events are hooked in
 * OnEnable and unhooked in OnDisable.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using CyvaVik;
using ZalreTra;
using System;

public class FriendScrollBase : CustomScrollBase
{
    public FriendType friendType;

    /// <summary>
    /// While true, friend-update events do not rebuild the list, so search results stay on screen.
    /// </summary>
    protected bool _inSearchState = false;
    protected List<BasePlayer> _friends = new List<BasePlayer>();

    protected bool _isNeedConcern;
    protected List<int> _newPlayers;
    protected List<int> _removePlayers;
    /// <summary>
    /// Ids already passed to ConcernPlayers, or recorded as such while disconnected.
    /// </summary>
    protected List<int> _concernPlayers;

    protected virtual void OnEnable()
    {
        SocialClient.OnSocialTcpConn += OnSocialTcpConn;
        SocialClient.OnSendTcpData += OnSendTcpData;
        SocialFriend.OnUpdateFriends += OnUpdateFriends;
        SocialFriend.OnDeleteFriend += OnDeleteFriend;
        _newPlayers = new List<int>();
        _removePlayers = new List<int>();
        _concernPlayers = new List<int>();
        // The lists are created and the concern need chosen before the first build, since
        // InitFriendScroll uses both.
        _isNeedConcern = SocialUtils.IsNeedConcernByFriendType(friendType);
        InitFriendScroll();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        _newPlayers.Clear();
        _removePlayers.Clear();
        _concernPlayers.Clear();
        // The handlers sit on static events, so they must be removed here or they keep firing for
        // a disabled list.
        SocialClient.OnSocialTcpConn -= OnSocialTcpConn;
        SocialClient.OnSendTcpData -= OnSendTcpData;
        SocialFriend.OnUpdateFriends -= OnUpdateFriends;
        SocialFriend.OnDeleteFriend -= OnDeleteFriend;
    }

    public virtual void InitFriendScroll(bool forceToTop = true)
    {
        _inSearchState = false;
        _friends = Singleton<SocialFriend>.Instance.GetSocialFriends(friendType);
        _friends.Sort(SocialUtils.SocialFriendSort);
        ClearScrollData();

        for (int i = 0; i < _friends.Count; i++)
        {
            if (_isNeedConcern)
            {
                // Friends not yet concerned are queued; e.g. with {1,2} concerned and friends
                // {2,3}, only 3 is queued.
                if (!_concernPlayers.Contains(_friends[i].playerId))
                {
                    _newPlayers.Add(_friends[i].playerId);
                }
            }

            SetScrollData(_friends[i]);
        }

        if (forceToTop)
        {
            SetFirstItem(0);
        }
        else
        {
            // With forceToTop false, the list refreshes through UpdateData without jumping to the
            // first item.
            UpdateData();
        }

        if (!_isNeedConcern)
        {
            return;
        }
        if (_newPlayers.Count > 0)
        {
            //Concern players
            if (SingletonMono<SocialClient>.Instance.IsConnect)
            {
                Singleton<SocialFriend>.Instance.ConcernPlayers(_newPlayers.ToArray());
            }
            // Ids count as concerned even when not connected; OnSocialTcpConn later rebuilds the
            // set from the whole list and sends it once a connection is made.
            _concernPlayers.AddRange(_newPlayers);
            _newPlayers.Clear();
        }

        if (_removePlayers.Count > 0)
        {
            //Remove players
            for (int i = 0; i < _removePlayers.Count; i++)
            {
                // Ids queued by OnDeleteFriend are unconcerned only if currently concerned; e.g.
                // with {1,2,3} and removal of 1, the set becomes {2,3}.
                if (_concernPlayers.Contains(_removePlayers[i]))
                {
                    _concernPlayers.Remove(_removePlayers[i]);
                    Singleton<SocialFriend>.Instance.UnConcernPlayers(_removePlayers[i]);
                }
            }
            _removePlayers.Clear();
        }
    }

    public virtual void SearchFriend(string searchText)
    {
        _inSearchState = true;
    }

    public void CancleSearchFriend()
    {
        _inSearchState = false;
        ClearScrollData();

        // Restores from the cached _friends without refetching or sorting again.
        for (int i = 0; i < _friends.Count; i++)
        {
            SetScrollData(_friends[i]);
        }
        SetFirstItem(0);
    }

    protected virtual void OnSocialTcpConn()
    {
        if (!_isNeedConcern)
        {
            return;
        }
        // On each new connection the concern set is rebuilt from every listed friend and sent in
        // one call.
        _concernPlayers.Clear();

        for (int i = 0; i < _friends.Count; i++)
        {
            _concernPlayers.Add(_friends[i].playerId);
        }
        if (SingletonMono<SocialClient>.Instance.IsConnect && _concernPlayers.Count > 0)
        {
            Singleton<SocialFriend>.Instance.ConcernPlayers(_concernPlayers.ToArray());
        }
    }

    /// <summary>
    /// Empty hook for subclasses.
    /// </summary>
    protected virtual void OnSendTcpData(int cmdId, bool success)
    {
    }

    protected virtual void OnUpdateFriends(FriendType type)
    {
        if (type == friendType  && !_inSearchState)
        {
            InitFriendScroll();
        }
    }

    protected virtual void OnDeleteFriend(FriendType type, BasePlayer player)
    {
        if (type == friendType)
        {
            if (!_isNeedConcern)
            {
                return;
            }
            // Removal is only queued here; it is applied at the next InitFriendScroll.
            _removePlayers.Add(player.playerId);
        }
    }
}
