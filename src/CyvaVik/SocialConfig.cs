/*
 * Holds the constants of a binary TCP protocol: a packed header of six ints and a one-int tailer,
 * each with a fixed flag value, command codes in two groups, keep-alive timing, and logging
 * helpers. The uplink codes ending in _C are even, and the downlink codes listed after them are
 * odd. The logging helpers write only when showLog is true.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using UnityEngine;
using SimpleJson;

namespace CyvaVik
{
    public class SocialConfig
    {
        public const string TaskName = "CyvaVik";
        public const string host = "tcpplatform.example";
        public const int port = 9008;
        public const int GameID = 1;
        public const int Version = 1;

        public const float ActiveCyc = 5f;//tcp长连接活跃周期，单位s
        public const float ActiveTimeOut = 10f;//活跃周期超过一定的时间没有上报信息则则认为连接无效

        //完整包头类
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TagPackHeader
        {
            public int headflag;
            public int data_len;
            public int cmd;
            public int gameid;
            public int version;
            public int key;
        }
        /// <summary>
        /// With Pack = 1 and six four-byte ints this is 24 bytes with no padding; TAILER_LENTH is
        /// likewise 4.
        /// </summary>
        public static readonly int HEADER_LENTH = Marshal.SizeOf(default(TagPackHeader));
        /// <summary>
        /// This is the expected value of headflag; tailflag is checked against the separate
        /// TAILER_FLAG_VALUE.
        /// </summary>
        public const int HEADER_FLAG_VALUE = 0x434D504C;

        //完整包尾类
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TagPackTailer
        {
            public int tailflag;
        }
        public static readonly int TAILER_LENTH = Marshal.SizeOf(default(TagPackTailer));
        public const int TAILER_FLAG_VALUE = 0x4C504D43;//TCP命令

        public const int Activity_C = 0X100000;//活跃周期封包
        public const int Concern_C = 0X100002;//关注
        public const int UnConcern_C = 0X100004;//关取消
        public const int Custom_C = 0X100006;//自定义消息,自己与自己用
        public const int CmdConf_C = 0X100008;//下行命令确认。如果平台没有收到下行命令确认，则会继续发送下行命令

        public const int AddFriend_C = 0X200000;//添加好友
        public const int AddFriendOK_C = 0X200002;//同意添加好友
        public const int AddFriendNO_C = 0X200004;//不同意添加好友
        public const int DelFriend_C = 0X200006;//删除好友
        public const int NewState_C = 0X200008;//状态变化包

        public const int StatusChange = 0x100001;//下行命令。状态通知
        public const int Custom_S = 0x100003;//下行命令。自定义
        public const int Activity_S = 0x100005;//间隔时间下行包包

        public const int FriendMsg_S = 0x200001;//好友状态信息包

        /// <summary>
        /// showLog is a false constant, so the three helpers below return without logging, and Log
        /// never formats its arguments.
        /// </summary>
        public const bool showLog = false;
        public static void Log(string format, params object[] args)
        {
            if (showLog)
                Debug.Log(string.Format(format, args));
        }
        public static void LogColor(string color, string format, params object[] args)
        {
            if (showLog)
                U2.Debugger.LogFormatColor(color, format, args);
        }
        public static void LogRed(string format, params object[] args)
        {
            if (showLog)
                U2.Debugger.LogErrorFormat(null, format, args);
        }
    }
}
