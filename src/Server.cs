/*
 * Keeps a static registry of chat servers, each one a connection plus the rooms served over it.
 * GetServer hands back the server already carrying a room, or registers a new one whose callback
 * runs when its connection connects. StartThread runs UpdateConnections over and over: on a
 * ThreadedJob when the device has more than one processor, otherwise through FakeThread. That loop
 * drives every connection's connect, reconnect and read. StopThread closes and forgets all
 * servers, and RemoveRoom closes a server once its last room is gone.
 */
using System.Collections.Generic;
using UnityEngine;

public class Server {

    static string host = "chat.example";
    static readonly int port = GameConfig.ChatPort(80);
    static ThreadedJob socketThread;
    public static List<Server> allServers = new List<Server>();

    public List<string> rooms = new List<string>();
    /// <summary>
    /// A reconnect count of -1 puts no limit on retries.
    /// </summary>
    public TcpConnection connection = new TcpConnection(-1);

    public Server(string room) {
        // Overwrites the static host, which every server shares, with whatever GetIPFromDns
        // returns.
        host = Backend.GetIPFromDns(host);
        rooms.Add(room);
        lock (allServers) { allServers.Add(this); }
        Debug.Log("Created chat server " + ToString());
    }

    ~Server() {
        connection.CloseConnection();
        lock (allServers) { allServers.Remove(this); }
    }

    public override string ToString() {
        return host + ":" + port + " = " + string.Join(", ", rooms.ToArray());
    }

    public static Server Find(string room) {
        for (int i = 0; i < allServers.Count; ++i) {
            if (allServers[i].rooms.Contains(room)) {
                return allServers[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Copies the list under the lock and updates outside it, so slow connects and reads don't
    /// block code that adds or removes servers.
    /// </summary>
    public static void UpdateConnections() {
        Server[] servers;
        lock (allServers) {
            servers = allServers.ToArray();
        }
        for (int i = 0; i < servers.Length; ++i) {
            servers[i].connection.Update();
        }
    }

    static bool isThreadingEnabled {
        get {
            return SystemInfo.processorCount > 1;
        }
    }

    public static void StartThread() {
        if (isThreadingEnabled) {
            if (socketThread == null) {
                socketThread = new ThreadedJob();
                socketThread.loopThread = true;
                socketThread.loopWaitMs = 50;
                socketThread.Start(UpdateConnections);
                Debug.Log("Started socket thread");
            }
        } else {
            if (fakeThreadActive == false) {
                fakeThreadActive = true;
                // fakeThreadActive stops UpdateConnections from being added twice, and StopThread
                // clears it.
                FakeThread.Instance.actions.Add(UpdateConnections);
                Debug.Log("Started socket thread");
            }
        }
    }

    static bool fakeThreadActive = false;
    public static void StopThread() {
        fakeThreadActive = false;

        lock (allServers) {
            for (int i = 0; i < allServers.Count; ++i) {
                allServers[i].connection.CloseConnection();
            }
            allServers.Clear();
        }
        if (isThreadingEnabled) {
            if (socketThread != null) {
                socketThread.Abort();
                socketThread = null;
            }
        } else {
            FakeThread.Instance.actions.Remove(UpdateConnections);
        }
        Debug.Log("Stopped socket thread, fake threads: " + FakeThread.Instance.actions.Count);
    }

    public static void RemoveRoom(string room) {
        var server = Server.Find(room);
        if (server != null) {
            Debug.Log("Left room " + room);
            server.rooms.Remove(room);

            if (server.rooms.Count == 0) {
                lock (allServers) { allServers.Remove(server); }
                server.connection.CloseConnection();
                Debug.Log("Removed server because no rooms");
            }
            else {
                Debug.Log("Rooms after leave: " + string.Join(", ", server.rooms.ToArray()));
            }

        }
    }

    public static void GetServer(string roomName, System.Action<Server> callback)
    {
        Debug.Log("get server for chat channel:" + roomName);
        Server server = Server.Find(roomName);
        if (server != null)
        {
            callback(server);
            return;
        }

        server = Server.Find(roomName);
        if (server == null)
        {
            server = new Server(roomName);

            // The server is registered but not yet connected, because SetServer only stores the
            // target. The callback runs when the update loop's Connect succeeds, and Connect
            // reruns it on every later successful reconnect.
            server.connection.SetServer(host, port, delegate ()
            {
                callback(server);
            });
        }
        else
        {
            server.rooms.Add(roomName);
            callback(server);
        }

    }

}
