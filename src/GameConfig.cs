// Game-wide settings: the server base address (settings file or GAME_SERVER_URL, 127.0.0.1 by default), the game room addresses built from it, the chat port and developer options.
using System;
using SimpleJson;
using UnityEngine;

public static class GameConfig
{
    public static bool DevelopOption = false;
    public static float otherCarMass = 1000f;

    static string _serverUrl;

    public static string ServerUrl
    {
        get
        {
            if (_serverUrl == null)
            {
                string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
                if (string.IsNullOrEmpty(url))
                {
                    var settings = Resources.Load<TextAsset>("ServerSettings");
                    JsonObject json = settings != null ? settings.text.ToJson() : null;
                    url = json.GetString("ServerUrl", null);
                }
                if (string.IsNullOrEmpty(url)) url = "http://127.0.0.1:18080";
                _serverUrl = url.TrimEnd('/');
            }
            return _serverUrl;
        }
    }

    // The chat server's port: GAME_CHAT_PORT when set (the stand-in on this machine), else the game's own.
    public static int ChatPort(int port)
    {
        int set;
        return int.TryParse(Environment.GetEnvironmentVariable("GAME_CHAT_PORT"), out set) ? set : port;
    }

    public static string GetHttpUrl(string region)
    {
        return ServerUrl + "/room/" + region + "/join";
    }

    // The UDP relay of a custom room: the room server's own host and port.
    public static string GetUdpServer(string region)
    {
        Uri url = new Uri(ServerUrl);
        return url.Host + ":" + url.Port;
    }

    public static string GetSocketUrl(string region)
    {
        // http -> ws, https -> wss
        return "ws" + ServerUrl.Substring(4) + "/room/" + region;
    }
}
