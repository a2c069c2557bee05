/*
 * Routes social updates either straight to their handlers or into a per-type queue, depending on
 * whether a game scene is active. Each update becomes a backend query or a change to
 * SocialFriend's player lists. AddSocialEvent is the single entry point: outside a game scene it
 * dispatches at once, and inside one it stores the event in _socialEvents until DealSocialEvents
 * flushes it. DealSocialEventByType picks the handler by SocialEventType. The list handlers parse
 * the response's "data" array into BasePlayer objects and hand the whole list to
 * SocialFriend.SetSocialFriends, while friend messages add or remove single players.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using SimpleJson;
using ZalreTra;

public class SocialEvents : Singleton<SocialEvents>
{
    /// <summary>
    /// Pending events keyed by type, so at most one value waits per type; it is filled only while a
    /// game scene is active and emptied by DealSocialEvents.
    /// </summary>
    private Dictionary<SocialEventType, object> _socialEvents = new Dictionary<SocialEventType, object>();
    /// <summary>
    /// Requests the three main lists at startup. Each goes through AddSocialEvent, so during a game
    /// scene they wait in the queue instead of firing now.
    /// </summary>
    public override void OnSingletonInit()
    {
        AddSocialEvent(SocialEventType.Friends);
        AddSocialEvent(SocialEventType.Invite);
        AddSocialEvent(SocialEventType.Recommended);

        Singleton<SocialCacheManager>.Instance.GetLatelyPlayedPlayerDatas();
    }

    /// <summary>
    /// When a type is already queued, the new value is dropped and the first one stays. Example:
    /// status changes for players 7 and then 9 arrive during a match; only 7's SocialResponse is
    /// handled when the queue is flushed.
    /// </summary>
    public void AddSocialEvent(SocialEventType type, object value = null)
    {
        if (Utils.IsGameScene())
        {
            if (!_socialEvents.ContainsKey(type))
            {
                _socialEvents.Add(type, value);
            }
        }
        else
        {
            DealSocialEventByType(type, value);
        }
    }

    /// <summary>
    /// Dispatches every queued event in dictionary order, then empties the queue so each is handled
    /// once.
    /// </summary>
    public void DealSocialEvents()
    {
        if (this._socialEvents == null)
        {
            return;
        }
        if (this._socialEvents.Count <= 0)
        {
            return;
        }
        foreach (KeyValuePair<SocialEventType, object> current in this._socialEvents)
        {
            this.DealSocialEventByType(current.Key, current.Value);
        }
        this._socialEvents.Clear();
    }

    /// <summary>
    /// value must match the type: an int player id or null for Invite, an int[] of player ids for
    /// Lately, and a SocialResponse for StatusChange and FriendMsg; Friends, Recommended and Team
    /// ignore it. A null value makes StatusChange and FriendMsg do nothing.
    /// </summary>
    private void DealSocialEventByType(SocialEventType type, object value)
    {
        if (type == SocialEventType.Friends)
        {
            OnGetFriends();
        }
        else if (type == SocialEventType.Invite)
        {
            GetInviteFriends(value);
        }
        else if (type == SocialEventType.Recommended)
        {
            OnGetRecommendedFrends();
        }
        else if (type == SocialEventType.Team)
        {
            OnGetClanPlayers();
        }
        else if (type == SocialEventType.Lately)
        {
            OnGetLatelyPlayedPlayers(value);
        }
        else if (type == SocialEventType.StatusChange)
        {
            if (value != null)
            {
                SocialResponse sr = (SocialResponse)value;
                ZalreTra.SocialFriend.Instance.SetSocialFriendStatus(sr.tagUserId, sr.status);
            }
        }
        else if (type == SocialEventType.FriendMsg && value != null)
        {
            OnSetFriendBySocialResponse(type, (SocialResponse)value);
        }
    }

    /// <summary>
    /// Replaces the whole Friends list with the response's data array. On a failed response the
    /// stored list stays as it was and no update event fires.
    /// </summary>
    private void OnGetFriends()
    {
        Backend.Instance.Social_GetFriends(0, SocialUtils.LocalFriends, delegate(Backend.JsonResponse jsonResponse)
        {
            if (jsonResponse.success)
            {
                JsonArray array = jsonResponse.json.GetArray("data");
                List<BasePlayer> list = new List<BasePlayer>();
                foreach (JsonObject current in array)
                {
                    BasePlayer basePlayer = new BasePlayer();
                    basePlayer.Parse(current, SearchType.None);
                    list.Add(basePlayer);
                }
                ZalreTra.SocialFriend.Instance.SetSocialFriends(ZalreTra.FriendType.Friends, list);
            }
        });
    }

    /// <summary>
    /// value is the id of the player who just sent an invite, or null for a plain refresh. If that
    /// id is in the fetched list, OnOtherInviteToFriend gets the parsed player before the Invite
    /// list is replaced; with duplicate entries the last match wins.
    /// </summary>
    private void GetInviteFriends(object value)
    {
        Backend.Instance.Social_GetInvite(0, SocialUtils.InviteFriends, delegate(Backend.JsonResponse jsonResponse)
        {
            if (jsonResponse.success)
            {
                JsonArray array = jsonResponse.json.GetArray("data");
                List<BasePlayer> list = new List<BasePlayer>();
                BasePlayer player = null;
                foreach (JsonObject current in array)
                {
                    BasePlayer basePlayer = new BasePlayer();
                    basePlayer.Parse(current, SearchType.None);
                    if (value != null && basePlayer.playerId == (int)value)
                    {
                        player = basePlayer;
                    }
                    list.Add(basePlayer);
                }
                if (player != null && SocialFriend.OnOtherInviteToFriend != null)
                {
                    SocialFriend.OnOtherInviteToFriend(player);
                }
                ZalreTra.SocialFriend.Instance.SetSocialFriends(ZalreTra.FriendType.Invite, list);
            }
        });
    }

    //推荐好友
    private void OnGetRecommendedFrends()
    {
        Backend.Instance.Social_GetRecommended(0, SocialUtils.RecommendedFriends, delegate(Backend.JsonResponse jsonResponse)
        {
            if (jsonResponse.success)
            {
                JsonArray array = jsonResponse.json.GetArray("data");
                List<BasePlayer> list = new List<BasePlayer>();
                foreach (JsonObject current in array)
                {
                    BasePlayer basePlayer = new BasePlayer();
                    basePlayer.Parse(current, SearchType.None);
                    list.Add(basePlayer);
                }
                ZalreTra.SocialFriend.Instance.SetSocialFriends(ZalreTra.FriendType.Recommended, list);
            }
        });
    }

    //(侠客行用，获取小队成员)
    private void OnGetClanPlayers()
    {
        // Logs the raw response whether or not it succeeded, then replaces the Team list only on
        // success.
        Backend.Instance.Social_RoomClanPlayers(0, SocialUtils.ClanFriends, delegate(Backend.JsonResponse jsonResponse)
        {
            ALRALOR.Debugger.LogFormatColor("yellow", "协议--->获取车队内好友的列表 jsonResponse = {0}", new object[]
            {
                jsonResponse
            });

            if (jsonResponse.success)
            {
                JsonArray array = jsonResponse.json.GetArray("data");
                List<BasePlayer> list = new List<BasePlayer>();
                foreach (JsonObject current in array)
                {
                    BasePlayer basePlayer = new BasePlayer();
                    basePlayer.Parse(current, SearchType.None);
                    list.Add(basePlayer);
                }
                ZalreTra.SocialFriend.Instance.SetSocialFriends(ZalreTra.FriendType.Team, list);
            }
        });
    }

    //最近玩家
    private void OnGetLatelyPlayedPlayers(object value)
    {
        // value is cast to int[], so the caller must pass an array of player ids; the result
        // replaces the Lately list rather than merging into it.
        Backend.Instance.Social_GetPlayersInfo((int[])value, delegate(Backend.JsonResponse jsonResponse)
        {
            if (jsonResponse.success)
            {
                JsonArray array = jsonResponse.json.GetArray("data");
                List<BasePlayer> list = new List<BasePlayer>();
                foreach (JsonObject current in array)
                {
                    BasePlayer basePlayer = new BasePlayer();
                    basePlayer.Parse(current, SearchType.None);
                    list.Add(basePlayer);
                }
                ZalreTra.SocialFriend.Instance.SetSocialFriends(ZalreTra.FriendType.Lately, list);
            }
        });
    }
    /// <summary>
    /// Applies one friend message from the social server. Codes for the player's own invites,
    /// failed requests, accept-setting changes and OtherRefuseToFriend change nothing here.
    /// </summary>
    private void OnSetFriendBySocialResponse(SocialEventType type, SocialResponse sr)
    {
        if (sr.friendCode == FriendCode.InviteToFriendSuccess || sr.friendCode == FriendCode.InviteToFriendFailed)
        {

        }
        else if (sr.friendCode == FriendCode.AgreeToFriendSuccess)
        {
            // A new friendship is confirmed, so this fetches just this player's profile and adds
            // it to Friends. AddFriend also removes the player from Invite and Recommended.
            Backend.Instance.Social_GetPlayersInfo(new int[]{
                        sr.tagUserId
                    }, delegate(Backend.JsonResponse jsonResponse)
            {
                if (jsonResponse.success)
                {
                    JsonArray array = jsonResponse.json.GetArray("data");
                    BasePlayer basePlayer = null;
                    // Only the last parsed entry is kept; an empty data array leaves basePlayer
                    // null and nothing is added.
                    foreach (JsonObject current in array)
                    {
                        basePlayer = new BasePlayer();
                        basePlayer.Parse(current, SearchType.None);
                    }
                    if (basePlayer == null)
                    {
                        return;
                    }
                    ZalreTra.SocialFriend.Instance.AddFriend(FriendType.Friends, basePlayer);
                }
            });
        }
        else if (sr.friendCode == FriendCode.RefuseToFriendSuccess)
        {
            // The player refused an invite from this id, so that entry leaves the Invite list.
            ZalreTra.SocialFriend.Instance.DeleteFriend(FriendType.Invite, sr.tagUserId);
        }
        else if (sr.friendCode == FriendCode.DeleteFriendSuccess)
        {
            ZalreTra.SocialFriend.Instance.DeleteFriend(FriendType.Friends, sr.tagUserId);
        }
        else if (sr.friendCode == FriendCode.AgreeToFriendFailed
            || sr.friendCode == FriendCode.RefuseToFriendFailed
            || sr.friendCode == FriendCode.DeleteFriendFailed
            || sr.friendCode == FriendCode.ChangeAcceptInviteSuccess
            || sr.friendCode == FriendCode.ChangeAcceptInviteFailed)
        {

        }
        else if (sr.friendCode == FriendCode.OtherInviteToFriend)
        {
            // Only when IsCanAcceptApplication() returns false is the Invite list refreshed and
            // the friend-invite red dot set. The refresh carries the sender's id so
            // GetInviteFriends can raise OnOtherInviteToFriend, and it goes through
            // AddSocialEvent, so it waits during a game scene.
            if (!Singleton<NetCacheDataManager>.Instance.IsCanAcceptApplication())
            {
                Singleton<SocialEvents>.Instance.AddSocialEvent(SocialEventType.Invite, sr.tagUserId);
                Singleton<RedDotManager>.Instance.AddRedDotKeyMark(RedDotKey.FriendInvite);
            }
        }
        else if (sr.friendCode == FriendCode.OtherAgreeToFriend)
        {
            Backend.Instance.Social_GetPlayersInfo(new int[]{
                        sr.tagUserId
                    }, delegate(Backend.JsonResponse jsonResponse)
            {
                if (jsonResponse.success)
                {
                    JsonArray array = jsonResponse.json.GetArray("data");
                    BasePlayer basePlayer = null;
                    foreach (JsonObject current in array)
                    {
                        basePlayer = new BasePlayer();
                        basePlayer.Parse(current, SearchType.None);
                    }
                    if (basePlayer == null)
                    {
                        return;
                    }
                    ZalreTra.SocialFriend.Instance.AddFriend(FriendType.Friends, basePlayer);
                }
            });
        }
        else if (sr.friendCode == FriendCode.OtherRefuseToFriend) { }
        else if (sr.friendCode == FriendCode.OtherDeleteFriend)
        {
            // The other player removed this friendship, so the entry leaves Friends.
            ZalreTra.SocialFriend.Instance.DeleteFriend(FriendType.Friends, sr.tagUserId);
        }
    }
}
