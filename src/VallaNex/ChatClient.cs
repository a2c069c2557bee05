/*
 * Keeps per-room chat state on top of Server and TcpConnection: the connection serving each room,
 * the latest client list per room, and a capped history of received messages. Incoming bytes are
 * split into frames per connection. Command frames update client lists, and the rest are stored
 * and raised through OnMessageReceived. Sending to an unmapped room first joins it through
 * AddServer and resends once connected. Only the first instance subscribes to connection and scene
 * events. The socket loop runs only in the main menu scene and stops while the app is paused
 * there.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using SimpleJson;
using UnityEngine.SceneManagement;

namespace VallaNex {
    public class ChatClient : MonoBehaviour {

        public static event Action<string> OnJoinedChannel;
        public static event Action<ChatMessage> OnMessageSent;
        public static event Action<ChatMessage> OnMessageReceived;
        public static ChatClient Instance;
        public JsonObject userData;


        /// <summary>
        /// A room enters this map once AddServer finds its server connected, and leaves it through
        /// LeaveRoom.
        /// </summary>
        Dictionary<string, TcpConnection> connections = new Dictionary<string, TcpConnection>();
        Dictionary<string, JsonArray> clients = new Dictionary<string, JsonArray>();
        Dictionary<string, List<ChatMessage>> messages = new Dictionary<string, List<ChatMessage>>();

        /// <summary>
        /// Returns the stored list itself, so callers see later messages; an empty room name gets a
        /// fresh list that is not stored.
        /// </summary>
        public List<ChatMessage> GetMessages(string room) {
            if (string.IsNullOrEmpty(room)) {
                return new List<ChatMessage>();
            }
            if (!messages.ContainsKey(room)) {
                messages[room] = new List<ChatMessage>();
            }
            return messages[room];
        }

        public JsonArray GetClients(string room) {
            if (string.IsNullOrEmpty(room)) {
                return new JsonArray();
            }
            if (!clients.ContainsKey(room)) {
                clients[room] = new JsonArray();
            }
            return clients[room];
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
            if (scene.name == Singleton.mainmenuScene) {
                Server.StartThread();
            } else {
                Server.StopThread();
            }
        }

        void Awake() {
            if (Instance == null) {
                Instance = this;
                TcpConnection.OnDataReceived += OnDataReceived;
                TcpConnection.OnConnected += OnConnected;
                SceneManager.sceneLoaded += OnSceneLoaded;
                Server.StartThread();
            }
        }

        void OnDestroy() {
            if (Instance == this) {
                TcpConnection.OnDataReceived -= OnDataReceived;
                TcpConnection.OnConnected -= OnConnected;
                SceneManager.sceneLoaded -= OnSceneLoaded;
                Server.StopThread();
            }
        }

        /// <summary>
        /// Connect runs connectedCallback first, so a room mapped by AddServer in that callback is
        /// already here, and its history is cleared too.
        /// </summary>
        void OnConnected(TcpConnection conn, bool ok) {
            if (ok) {
                foreach (var kvp in connections) {
                    if (conn == kvp.Value) {
                        messages.Remove(kvp.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when no server is registered.
        /// </summary>
        bool CheckIfConnected() {
            foreach (var server in Server.allServers) {
                if (!server.connection.IsConnected) {
                    return false;
                }
            }
            return true;
        }

        public void SetUserData(string room, JsonObject userData) {
            this.userData = userData;
            SendChatMessage(ChatMessage.CreateCommand(room, "PROP", userData));
        }

        public void LeaveRoom(string room) {
            if (string.IsNullOrEmpty(room)) {
                return;
            }
            var server = Server.Find(room);
            if (server == null) {
                return;
            }

            // LVE is sent before RemoveRoom, which closes the connection when this was its last
            // room.
            SendChatMessage(ChatMessage.CreateCommand(room, "LVE"));
            Server.RemoveRoom(room);
            connections.Remove(room);
        }

        public void AddServer(string room, Action<Server> callback) {
            Server.GetServer(room, server => {
                // An unconnected server leaves the room unmapped, but the caller's callback still
                // runs. Because Connect reruns this on each reconnect, the room is mapped again
                // and PROP or PNG is sent again.
                if (server.connection.IsConnected) {
                    connections[room] = server.connection;
                    if (userData != null) {
                        SetUserData(room, userData);
                    } else {
                        SendChatMessage(ChatMessage.CreateCommand(room, "PNG"));
                    }
                }

                callback(server);
            });
        }

        void OnDataReceived(TcpConnection conn, byte[] data) {
            // Each connection's overflow carries a trailing partial frame into that connection's
            // next call, where it is prepended to the new bytes.
            byte[] connOverflow;
            overflows.TryGetValue(conn, out connOverflow);
            var msgs = ChatMessage.ParseMessages(data, ref connOverflow);
            // A connection with no cut frame left is dropped from the table rather than kept with null.
            if (connOverflow == null) overflows.Remove(conn); else overflows[conn] = connOverflow;
            foreach (var msg in msgs) {
                var json = msg.MessageJson;
                // A message counts as a command when its JSON has a non-empty "command" field.
                // Only INFO has an effect, replacing the room's client list; other commands are
                // dropped.
                string cmd = json != null ? json.GetString("command", string.Empty) : string.Empty;
                if (string.IsNullOrEmpty(cmd) == false) {
                    if (cmd == "INFO") {
                        clients[msg.Room] = json.GetArray("clients");
                        UnityEngine.Debug.Log("Clients in " + msg.Room + " = " + clients[msg.Room].Count);
                    }
                    continue;
                }
                var list = GetMessages(msg.Room);
                list.Add(msg);
                // The oldest entries are removed first: with a limit of 50, a 51st message removes
                // one from the front.
                if (list.Count > messageLimit) {
                    list.RemoveRange(0, list.Count - messageLimit);
                }

                if (OnMessageReceived != null) {
                    OnMessageReceived(msg);
                }
            }
        }

        public void SendChatMessage(ChatMessage msg) {
            if (connections.ContainsKey(msg.Room)) {
                var data = msg.Serialize();
                connections[msg.Room].Write(data);
                if (OnMessageSent != null) {
                    OnMessageSent(msg);
                }
            } else {
                // The message is resent only if the server is connected when the callback runs.
                // The error below is logged for every such first send, even when the resend
                // succeeds.
                AddServer(msg.Room, server => {
                    if (server.connection.IsConnected) {
                        SendChatMessage(msg);
                    }
                });
                UnityEngine.Debug.LogError("Not connected on server with room " + msg.Room);
            }
        }

        /// <summary>
        /// Matches device against the room's client list from the last INFO; a room without a list
        /// gives false.
        /// </summary>
        public bool IsPlayerOnline(string room, string device) {
            if (clients.ContainsKey(room)) {
                foreach (JsonObject cl in clients[room]) {
                    if (cl.GetString("device", string.Empty) == device) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Outside the main menu, pausing changes nothing here; in the main menu it stops the loop
        /// and closes all connections.
        /// </summary>
        void OnApplicationPause(bool pause) {
            if (SceneManager.GetActiveScene().name == Singleton.mainmenuScene) {
                if (pause) {
                    Server.StopThread();
                } else {
                    Server.StartThread();
                }
            }
        }

        public int messageLimit = 50;
        Dictionary<TcpConnection, byte[]> overflows = new Dictionary<TcpConnection, byte[]>(); // Actually a cut message per connection..
    }

}
