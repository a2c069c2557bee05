/*
 * Wraps one TCP client and is driven by repeated Update calls from the socket loop. The first
 * Update connects. Later calls read and ping while connected, and once the link drops they raise
 * OnDisconnected and retry every reconnectTime seconds. The events are static and shared by all
 * instances, so handlers tell connections apart by the instance passed in. OnConnected and
 * OnDataReceived go through UnityThreadDispatcher.RunOnMainThread, while OnDisconnected and
 * OnClose fire on the calling thread.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using System.Net.Sockets;

using System;

public class TcpConnection {
    public static event System.Action<TcpConnection, bool> OnConnected;
    public static event System.Action<TcpConnection> OnDisconnected;

    public static event System.Action<TcpConnection> OnClose;
    public static event System.Action<TcpConnection, byte[]> OnDataReceived;

    TcpClient mySocket;
    NetworkStream theStream;
    public string host;
    public int port;

    bool wasConnected = false;
    bool initialConnect = false;

    System.Action connectedCallback;

    byte[] buffer = new byte[10240];
    public List<byte> data = new List<byte>(10240);

    System.DateTime dcTime = System.DateTime.Now;
    /// <summary>
    /// A value of -1 means unlimited retries, because only positive counts are decremented and only
    /// 0 stops retrying.
    /// </summary>
    int reconnectCount = -1;
    public double reconnectTime = 5;

    public bool IsConnected {
        get {
            if (mySocket == null || mySocket.Client == null) {
                return false;
            }
            return mySocket.Client.CheckConnection();
        }
    }

    public TcpConnection(int reconnectCount = -1) {
        this.reconnectCount = reconnectCount;
    }

    public void SetServer(string host, int port, System.Action connectedCallback) {
        this.host = host;
        this.port = port;
        this.connectedCallback = connectedCallback;
    }

    public void Connect(string host, int port) {
        if (string.IsNullOrEmpty(host) || port <= 0) {
            Debug.LogError("Server host not set");
            return;
        }
        try {
            // This constructor connects before returning, so the loop waits here. On failure the
            // error is logged and Update retries through its reconnect branch.
            mySocket = new TcpClient(host, port);
            theStream = mySocket.GetStream();

            Debug.Log("ChatClient connected to " + host + ":" + port + " = " + IsConnected);
            UnityThreadDispatcher.RunOnMainThread(() => {
                if (connectedCallback != null) {
                    connectedCallback();
                }
                // connectedCallback runs before OnConnected, inside the same queued action.
                if (OnConnected != null) {
                    OnConnected(this, IsConnected);
                }
            });
        } catch (Exception e) {
            Debug.LogError("Socket error: " + e);
        }
    }

    public void Write(byte[] bytes) {
        if (IsConnected == false) {
            Debug.LogError("Write: socket not ready"); return;
        }
        theStream.Write(bytes, 0, bytes.Length);
        theStream.Flush();
    }

    public void Read() {
        data.Clear();
        if (IsConnected == false) {
            Debug.LogError("Read: socket not ready"); return;
        }

        // Drains everything available in chunks of up to the buffer size; a chunk may end
        // mid-frame, and ChatMessage.ParseMessages carries that part over.
        while (theStream.DataAvailable && theStream.CanRead) {
            var length = theStream.Read(buffer, 0, buffer.Length);
            for (int i = 0; i < length; ++i) {
                data.Add(buffer[i]);
            }
        }

        // The handler gets its own array, so the next Read clearing data doesn't change what it
        // sees.
        var dataBytes = data.ToArray();
        if (dataBytes.Length > 0) {
            UnityThreadDispatcher.RunOnMainThread(() => {
                if (OnDataReceived != null) {
                    OnDataReceived(this, dataBytes);
                }
            });
        }
    }

    void Close() {
        if (mySocket != null) {
            mySocket.Close();
        }
        if (theStream != null) {
            theStream.Close();
        }
    }

    public void CloseConnection() {
        Close();
        if (OnClose != null) {
            OnClose(this);
        }
    }

    public void Update() {
        if (initialConnect == false) {
            initialConnect = true;
            Connect(host, port);
        }
        else if (IsConnected == false) {
            // A drop is reported once, on the first Update after IsConnected turns false. After
            // that wasConnected is false, so later calls take the retry branches.
            if (wasConnected == true) {
                dcTime = System.DateTime.Now;
                Debug.LogError("Connection lost");
                if (OnDisconnected != null) {
                    OnDisconnected(this);
                }
            }
            else 
            if (reconnectCount == 0) {
                U2.Debugger.LogFormatColor("red", "Stop Reconnect. Connection lost");
            }
            else {
                if (reconnectCount > 0) {
                    reconnectCount--;
                }
                // Retries wait until more than reconnectTime seconds have passed since dcTime, and
                // each attempt restarts that wait.
                if ((System.DateTime.Now.Subtract(dcTime).TotalSeconds > reconnectTime)) {
                    Debug.Log("Trying to reconnect after 5 sec");
                    dcTime = System.DateTime.Now;
                    Connect(host, port);
                }
            }
        }
        else if (IsConnected == true) {
            Read();
            // While connected, a single byte 1 is written at most every 2 seconds.
            if (System.DateTime.Now.Subtract(lastPing).TotalSeconds > 2) {
                Write(new byte[] { 1 });
                lastPing = System.DateTime.Now;
            }
        }
        //This is for checking connection changes
        wasConnected = IsConnected;
    }
    DateTime lastPing = DateTime.Now;
}
