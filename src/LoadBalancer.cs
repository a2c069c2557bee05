using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadBalancer : MonoBehaviour
{
    public string LoadBalancerUrl = "https://backend.example:8080";

    public class Server
    {
        public string host;
        public int port;
        public List<string> rooms = new List<string>();
        public TcpConnection connection = new TcpConnection();

        static ThreadedJob socketThread;

        public Server(string host, int port, string room)
        {
            this.host = host;
            this.port = port;
            rooms.Add(room);
            lock (allServers) allServers.Add(this);

            Debug.Log("Created chat server " + ToString());
        }

        ~Server()
        {
            connection.CloseConnection();

            lock (allServers) allServers.Remove(this);
        }

        public override string ToString()
        {
            return host + ":" + port + " = " + string.Join(", ", rooms.ToArray());
        }

        public static Server Find(string room)
        {
            for (int i = 0; i < allServers.Count; i++)
                if (allServers[i].rooms.Contains(room))
                    return allServers[i];
            return null;
        }

        public static Server Find(string host, int port)
        {
            for (int i = 0; i < allServers.Count; i++)
                if (allServers[i].host == host && allServers[i].port == port)
                    return allServers[i];
            return null;
        }


        public static List<Server> allServers = new List<Server>();

        public static void UpdateConnections()
        {
            Server[] servers;
            lock (allServers) servers = allServers.ToArray();
            for (int i = 0; i < servers.Length; i++)
                servers[i].connection.Update();
        }


        static bool isThreadingEnabled
        {
            get
            {
#if !UNITY_WEBGL || UNITY_EDITOR
                return SystemInfo.processorCount > 1;
#else
                return false;
#endif
            }
        }

        static bool fakeThreadActive = false;
        public static void StartThread()
        {
            if (isThreadingEnabled)
            {
                if (socketThread == null)
                {
                    socketThread = new ThreadedJob();
                    socketThread.loopThread = true;
                    socketThread.loopWaitMs = 50;
                    socketThread.Start(UpdateConnections);
                    Debug.Log("Started socket thread");
                }
            }
            else
            {
                if (!fakeThreadActive)
                {
                    fakeThreadActive = true;

                    FakeThread.Instance.actions.Add(UpdateConnections);
                    Debug.Log("Started socket thread");
                }
            }
        }

        public static void StopThread()
        {
            fakeThreadActive = false;

            lock (allServers)
            {
                for (int i = 0; i < allServers.Count; i++)
                    allServers[i].connection.CloseConnection();
                allServers.Clear();
            }

            if (isThreadingEnabled)
            {
                if (socketThread != null)
                {
                    socketThread.Abort();
                    socketThread = null;
                }
            }
            else
            {
                FakeThread.Instance.actions.Remove(UpdateConnections);
            }

            Debug.Log("Stopped socket thread, fake threads: " + FakeThread.Instance.actions.Count);
        }

        public static void RemoveRoom(string room)
        {
            Server server = Find(room);
            if (server != null)
            {
                Debug.Log("Left room " + room);
                server.rooms.Remove(room);
                if (server.rooms.Count == 0)
                {
                    lock (allServers) allServers.Remove(server);
                    server.connection.CloseConnection();
                    Debug.Log("Removed server because no rooms");
                }
                else
                    Debug.Log("Rooms after leave: " + string.Join(", ", server.rooms.ToArray()));
            }
        }
    }

    public static LoadBalancer Instance;
    void Awake()
    {
        Instance = this;
    }

    public void GetServer(string roomName, Action<Server> callback)
    {
        Debug.Log("get server for chat channel:" + roomName);

        Server server = Server.Find(roomName);
        if (server != null)
        {
            callback(server);
            return;
        }

        StartCoroutine(
            FetchServer(
                roomName,

                (www) =>
                {
                    try
                    {
                        SimpleJson.JsonObject obj = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(www.text);
                        string host = obj.GetString("hostname", string.Empty);
                        int port = obj.GetInt("port", 0);
                        string room = obj.GetString("room", string.Empty);

                        server = Server.Find(host, port);
                        if (server == null)
                        {
                            server = new Server(host, port, room);
                            server.connection.SetServer(server.host, server.port, () => callback(server));
                        }
                        else
                        {
                            server.rooms.Add(room);
                            callback(server);
                        }
                        
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.Message);
                        Debug.LogError(www.text);
                    }
                },

                (error) =>
                {
                    Debug.LogError("Fetch server error");
                    Debug.LogError(error);
                }
            )
        );
    }

    IEnumerator FetchServer(string roomName, Action<WWW> callback, Action<string> onError)
    {
        WWW www = new WWW(LoadBalancerUrl + "/chat/" + roomName);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
            onError(www.error);
        else
            callback(www);
    }
}
