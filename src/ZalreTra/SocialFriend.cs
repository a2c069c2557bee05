/*
 * Keeps the client's social player lists by FriendType and talks to the social socket server. At
 * init it fills _friendInfos with an empty list per type and registers handlers for status-change
 * and friend-message commands. Those handlers decode the payload into SocialResponse objects and
 * pass them to SocialEvents, which later calls back into SetSocialFriendStatus, AddFriend or
 * DeleteFriend. Every change to a list raises OnUpdateFriends for that type, and removals also
 * raise OnDeleteFriend, while the send methods pack player ids into bytes and return what
 * SocialClient.Send reports.
 */
using I2.Loc;
using SocialConfig = CyvaVik.SocialConfig;
using SocialClient = CyvaVik.SocialClient;
using CyvaVik;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZalreTra
{
    public class SocialFriend : Singleton<SocialFriend>
    {
        public static Action<ZalreTra.FriendType> OnUpdateFriends;
        public static Action<ZalreTra.FriendType, BasePlayer> OnAddFriend;
        public static Action<ZalreTra.FriendType, BasePlayer> OnDeleteFriend;
        /// <summary>
        /// Raised by SocialEvents.GetInviteFriends with the inviter's parsed profile.
        /// </summary>
        public static Action<BasePlayer> OnOtherInviteToFriend;
        private Dictionary<ZalreTra.FriendType, List<BasePlayer>> _friendInfos;
        /// <summary>
        /// Command id to handler pairs, kept so OnDestroy removes exactly what OnSingletonInit
        /// added.
        /// </summary>
        private Dictionary<int, SocialClient.EventHandler> _autoListener;
        /// <summary>
        /// 独立标志，即一个人只可能属于其中某一个类型
        /// </summary>
        private List<ZalreTra.FriendType> _independentFriendType;
        /// <summary>
        /// Builds a localization key from the reason code; for example, 3 looks up SOCIAL_RECRSN_3.
        /// </summary>
        public static string GetSocialReason(int introReason)
        {
            return ScriptLocalization.Get(string.Format("SOCIAL_RECRSN_{0}", introReason));
        }

        public override void OnSingletonInit()
        {
            this._friendInfos = new Dictionary<ZalreTra.FriendType, List<BasePlayer>>
            {
                {
                    FriendType.Friends,
                    new List<BasePlayer>()
                },
                {
                    FriendType.Invite,
                    new List<BasePlayer>()
                },
                {
                    FriendType.Recommended,
                    new List<BasePlayer>()
                },
                {
                    FriendType.Lately,
                    new List<BasePlayer>()
                },
                {
                    FriendType.Team,
                    new List<BasePlayer>()
                }
            };
            this._independentFriendType = new List<ZalreTra.FriendType>
            {
                FriendType.Friends,
                FriendType.Invite,
                FriendType.Recommended
            };
            this._autoListener = new Dictionary<int, SocialClient.EventHandler>
            {
                {
                    SocialConfig.StatusChange,
                    this.StatusChange
                },
                {
                    SocialConfig.FriendMsg_S,
                    this.FriendsMsg
                }
            };
            foreach (KeyValuePair<int, SocialClient.EventHandler> current in this._autoListener)
            {
                SingletonMono<SocialClient>.Instance.AddListener(current.Key, current.Value);
            }
        }
        void OnDestroy()
        {
            foreach (KeyValuePair<int, SocialClient.EventHandler> current in this._autoListener)
            {
                SingletonMono<SocialClient>.Instance.RemoveListener(current.Key, current.Value);
            }
        }

        /// <summary>
        /// The payload is a run of 8-byte records, each a player id then a status as ints; bytes
        /// past the last full record are ignored. Example: 20 bytes give 2 records and 4 leftover
        /// bytes. Each record becomes its own StatusChange event, so during a game scene only the
        /// first reaches the lists.
        /// </summary>
        private void StatusChange(byte[] bytes)
        {
            int i = 0;
            int friendNum = bytes.Length / 8;
            for (int j = 0; j < friendNum; j++)
            {
                SocialResponse sr;
                sr = new SocialResponse();
                sr.tagUserId = bytes.Read<int>(ref i);
                sr.status = bytes.Read<int>(ref i);
                SocialConfig.Log("收到 cmd 0x100001 其他人状态改变 ID = {0}, 状态 = {1}", new object[]
					{
						sr.tagUserId,
						SocialState.GetStateDesc(sr.status)
					});
                Singleton<SocialEvents>.Instance.AddSocialEvent(SocialEventType.StatusChange, sr);
            }
        }

        /// <summary>
        /// Payload layout: the target player id, then a FriendCode, both as ints, then the rest as
        /// ASCII text in message.
        /// </summary>
        private void FriendsMsg(byte[] bytes)
        {
            SocialConfig.Log("收到 cmd 0x200001 好友消息", new object[0]);

            int i = 0;
            SocialResponse sr;
            sr = new SocialResponse();
            sr.tagUserId = bytes.Read<int>(ref i);
            sr.friendCode = (FriendCode)bytes.Read<int>(ref i);
            sr.message = System.Text.Encoding.ASCII.GetString(bytes.ToBytes<byte>(i, int.MaxValue));

            Singleton<SocialEvents>.Instance.AddSocialEvent(SocialEventType.FriendMsg, sr);
        }

        private void ChatMsg(byte[] bytes)
        {
            SocialConfig.Log("收到 cmd 0x300001聊天消息", new object[0]);
        }
        /// <summary>
        /// 增加好友或黑名单
        /// </summary>
        /// <param name="tagUserId"></param>
        public bool AddFriend(int tagUserId)
        {
            // BitConverter writes the id as 4 bytes in the machine's byte order.
            return SingletonMono<SocialClient>.Instance.Send(SocialConfig.AddFriend_C, BitConverter.GetBytes(tagUserId), false);
        }

        public bool AddFriend(int tagUserId, byte[] content)
        {
            return SingletonMono<SocialClient>.Instance.Send(SocialConfig.AddFriend_C, CyvaVik.BytesUtil.ToBytes(new object[]
				{
					tagUserId,
					content
				}), false);
        }

        /// <summary>
        /// 同意加好友
        /// </summary>
        /// <param name="tagUserId"></param>
        public bool AddFriendOK(int tagUserId)
        {
            return SingletonMono<SocialClient>.Instance.Send(SocialConfig.AddFriendOK_C, BitConverter.GetBytes(tagUserId), false);
        }
        /// <summary>
        /// 拒绝加好友
        /// </summary>
        /// <param name="tagUserIds"></param>
        public bool AddFriendNO(params int[] tagUserIds)
        {
            // params lets one message carry several ids at once.
            return SingletonMono<SocialClient>.Instance.Send(SocialConfig.AddFriendNO_C, tagUserIds.ToBytes(0, int.MaxValue), false);
        }

        public bool DelFriend(int tagUserId)
        {
            return SingletonMono<SocialClient>.Instance.Send(SocialConfig.DelFriend_C, BitConverter.GetBytes(tagUserId), false);
        }

        /// <summary>
        /// 关注
        /// </summary>
        /// <param name="tagUserIds"></param>
        public bool ConcernPlayers(params int[] tagUserIds)
        {
            return SingletonMono<SocialClient>.Instance.Send(SocialConfig.Concern_C, tagUserIds.ToBytes(0, int.MaxValue), false);
        }

        /// <summary>
        /// 取消关注
        /// </summary>
        /// <param name="tagUserIds"></param>
        public bool UnConcernPlayers(params int[] tagUserIds)
        {
            return SingletonMono<SocialClient>.Instance.Send(SocialConfig.UnConcern_C, tagUserIds.ToBytes(0, int.MaxValue), false);
        }
        /// <summary>
        /// 邀请进房
        /// </summary>
        /// <param name="tagUserId"></param>
        public bool InviteToRoom(int tagUserId)
        {
            return SocialRoomExNew.Instance.InviteToRoom(tagUserId);
        }

        /// <summary>
        /// Replaces the whole list for the type with the caller's list object itself, not a copy,
        /// so later edits to that list show up here.
        /// </summary>
        public void SetSocialFriends(ZalreTra.FriendType type, List<BasePlayer> friends)
        {
            if (this._friendInfos.ContainsKey(type))
            {
                this._friendInfos[type] = friends;
            }
            else
            {
                this._friendInfos.Add(type, friends);
            }
            if (SocialFriend.OnUpdateFriends != null)
            {
                SocialFriend.OnUpdateFriends(type);
            }
        }

        /// <summary>
        /// A player can sit in more than one list, so every list is scanned and each one whose
        /// entry actually changed is noted. Events fire only after the scan, so handlers never run
        /// while _friendInfos is being enumerated; an unchanged status fires nothing.
        /// </summary>
        public void SetSocialFriendStatus(int playerId, int status)
        {
            bool flag = false;
            List<ZalreTra.FriendType> list = new List<ZalreTra.FriendType>();
            foreach (KeyValuePair<ZalreTra.FriendType, List<BasePlayer>> current in this._friendInfos)
            {
                for (int i = 0; i < current.Value.Count; i++)
                {
                    if (current.Value[i].playerId == playerId)
                    {
                        if (current.Value[i].status != status)
                        {
                            current.Value[i].status = status;
                            list.Add(current.Key);
                        }
                        flag = true;
                    }
                }
            }
            for (int j = 0; j < list.Count; j++)
            {
                if (SocialFriend.OnUpdateFriends != null)
                {
                    SocialFriend.OnUpdateFriends(list[j]);
                }
            }
        }
        /// <summary>
        /// Returns a copy, so callers can sort or edit it without touching the stored list; an
        /// absent type gives an empty list.
        /// </summary>
        public List<BasePlayer> GetSocialFriends(ZalreTra.FriendType type)
        {
            List<BasePlayer> collection;
            if (!this._friendInfos.TryGetValue(type, out collection))
            {
                collection = new List<BasePlayer>();
            }
            return new List<BasePlayer>(collection);
        }

        public int GetSocialFriendCount(ZalreTra.FriendType type)
        {
            if (this._friendInfos.ContainsKey(type))
            {
                return this._friendInfos[type].Count;
            }
            return 0;
        }
        /// <summary>
        /// Removes the type's key entirely rather than emptying the list. Afterwards counts read 0,
        /// and AddFriend or SetSocialFriends create the list again.
        /// </summary>
        public void ClearSocialFriends(ZalreTra.FriendType type)
        {
            if (this._friendInfos.ContainsKey(type))
            {
                this._friendInfos.Remove(type);
            }
        }

        /// <summary>
        /// For an independent type, first removes the player from the other independent types, each
        /// removal raising its own events, then inserts or replaces by playerId so no duplicates
        /// occur.
        /// </summary>
        public void AddFriend(ZalreTra.FriendType type, BasePlayer player)
        {
            // Example: adding player 5 to Friends while 5 is in Invite deletes it from Invite,
            // raising OnDeleteFriend and OnUpdateFriends for Invite, finds nothing in Recommended,
            // then adds it to Friends. For Lately or Team the list is empty and no removal
            // happens.
            List<ZalreTra.FriendType> list = this._independentFriendType.Contains(type) ? this._independentFriendType.FindAll((ZalreTra.FriendType t) => t != type) : new List<ZalreTra.FriendType>();
            for (int i = 0; i < list.Count; i++)
            {
                this.DeleteFriend(list[i], player.playerId);
            }
            if (this._friendInfos.ContainsKey(type))
            {
                // An existing entry with the same id is replaced by the new object and keeps its
                // position.
                int num = this._friendInfos[type].FindIndex((BasePlayer bp) => bp.playerId == player.playerId);
                if (num < 0)
                {
                    this._friendInfos[type].Add(player);
                }
                else
                {
                    this._friendInfos[type][num] = player;
                }
            }
            else
            {
                this._friendInfos.Add(type, new List<BasePlayer>
                {
                    player
                });
            }
            if (SocialFriend.OnUpdateFriends != null)
            {
                SocialFriend.OnUpdateFriends(type);
            }
        }

        /// <summary>
        /// Removes only the first entry with that id. Events fire only when something was removed,
        /// so deleting an absent player is silent.
        /// </summary>
        public void DeleteFriend(ZalreTra.FriendType type, int playerId)
        {
            if (this._friendInfos.ContainsKey(type))
            {
                BasePlayer basePlayer = this._friendInfos[type].Find((BasePlayer bp) => bp.playerId == playerId);
                if (basePlayer != null)
                {
                    this._friendInfos[type].Remove(basePlayer);
                    if (SocialFriend.OnDeleteFriend != null)
                    {
                        SocialFriend.OnDeleteFriend(type, basePlayer);
                    }
                    if (SocialFriend.OnUpdateFriends != null)
                    {
                        SocialFriend.OnUpdateFriends(type);
                    }
                }
            }
        }

        /// <summary>
        /// Checks Friends only, by a linear scan of player ids.
        /// </summary>
        public bool IsMyFriend(int playerId)
        {
            List<BasePlayer> list;
            if (this._friendInfos.TryGetValue(FriendType.Friends, out list))
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].playerId == playerId)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
