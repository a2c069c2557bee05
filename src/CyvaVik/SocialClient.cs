// GENERATED SKELETON (CyvaVik social TCP client) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace CyvaVik
{
    public partial class SocialClient : UnityEngine.MonoBehaviour
    {
        public static CyvaVik.SocialClient Instance;
        public static event Action OnInit;
        public static event Action<int, bool> OnSendTcpData;
        public static event Action<int, int> OnSocialAct;
        public static event Action OnSocialTcpConn;
        public virtual void AddListener(int cmd, CyvaVik.SocialClient.EventHandler handler) { }
        public bool IsConnect;
        public virtual void RemoveListener(int a0, CyvaVik.SocialClient.EventHandler a1) { }
        public virtual bool Send(int cmd, byte[] data, bool flag = true) { return default; }
        public delegate void EventHandler(byte[] bytes);
    }
}

