// GENERATED SKELETON (U2 network SDK (global class; uses U2.EHttpType / U2.HttpResponse)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class NetHandler
{
    public static NetHandler Instance;
    public static event Action<string, float> OnConnected;
    public static event Action<string, string> OnConnectionDropped;
    public static event Action<string, float> OnConnectionFailed;
    public static event Action<string> OnDisconnected;
    public static event Action<string, string> OnReceiveStats;
    public static event Action<string, float> OnReConnected;
    public static event Action<string, int> OnTryReConnected;
    public virtual void AddHttpHeader(string a0, U2.EHttpType a1, string a2, string a3) { }
    public virtual void ClearHttpHeader(string a0, U2.EHttpType a1) { }
    public virtual void connectUdp(string a0, int a1, string a2) { }
    public virtual void ConnectWs(string a0, string a1) { }
    public virtual void disConnectHttp() { }
    public virtual void disconnectUdp(string a0) { }
    public virtual void DisconnectWs(string a0) { }
    public virtual void onAppPause(bool a0) { }
    public virtual void onAppQuit() { }
    public virtual void onStart() { }
    public virtual void onUpdate() { }
    public virtual void OnWsClosedBySelf(string a0) { }
    public virtual void postImmediateHttpTask(string a0, U2.EHttpType a1, string a2, string a3, Action<U2.HttpResponse> a4) { }
    public virtual void postImmediateHttpTask(string a0, U2.EHttpType a1, string a2, byte[] a3, int a4, Action<U2.HttpResponse> a5) { }
    public virtual void postUdpTask(string a0, byte[] a1, int a2) { }
    public virtual void postWsTask(string a0, byte[] a1, int a2) { }
    public virtual void StartHttp() { }
}
