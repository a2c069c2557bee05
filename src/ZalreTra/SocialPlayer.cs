/*
 * Tracks the local player's activity state and reports it to the social server. SendOnLine packs
 * the player's id and current ActState into an activity message. It runs when the social client
 * raises OnSocialAct and, through SocialManager, when the social connection opens.
 */
using CyvaVik;
using ZalreTra;
using System;
using UnityEngine;

namespace ZalreTra
{
    public class SocialPlayer : Singleton<SocialPlayer>
    {
        private int _actState;

        public int ActState
        {
            get
            {
                return this._actState;
            }
            set
            {
                if (this._actState != value)
                {
                    this._actState = value;
                }
            }
        }

        public bool IsIdle
        {
            get
            {
                return SocialState.IsIdle(this.ActState);
            }
        }

        public override void OnSingletonInit()
        {
            SocialClient.OnSocialAct += this.SendOnLine;
            // Starts at InLogin (6000), an even value, so IsIdle is false until ActState changes.
            this.ActState = 6000;
        }

        public static void OnSocialTcpConn()
        {
            ZalreTra.SocialPlayer.Instance.SendOnLine();
        }

        public void SendOnLine(int tagUserId, int state)
        {
            SocialConfig.Log("报活 PlayerID = {0}, 状态 = {1}:{2}", new object[]
				{
					tagUserId,
					state,
					SocialState.GetStateDesc(state)
				});

            SingletonMono<SocialClient>.Instance.Send(SocialConfig.Activity_C, BytesUtil.ToBytes(new object[]
                {
                    tagUserId,
                    state
                }), false);
        }

        public void SendOnLine()
        {
            this.SendOnLine(MyPlayer.Me.ID, this.ActState);
        }
        public bool RcvFriendsState(int state)
        {
            return SingletonMono<SocialClient>.Instance.Send(SocialConfig.NewState_C, BitConverter.GetBytes(state), false);
        }
    }
}
