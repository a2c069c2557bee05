using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;

/// <summary>Runs the Player the way a player does: a data folder (the device), a typed script, its printed output.</summary>
public static class PlayerRun
{
    public static string NewDataFolder()
    {
        string d = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
        Directory.CreateDirectory(d);
        return d;
    }

    public static string Play(string data, string script, bool server = true)
    {
        string scriptFile = Path.Combine(data, "script.txt");
        File.WriteAllText(scriptFile, script);
        string player = typeof(GamePlayer.Program).Assembly.Location;
        var info = new ProcessStartInfo("dotnet", $"\"{player}\" --data \"{data}\" --script \"{scriptFile}\"" + (server ? "" : " --no-server"))
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false
        };
        using (var p = Process.Start(info))
        {
            var error = p.StandardError.ReadToEndAsync();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output + error.Result;
        }
    }

    /// <summary>Two Players at once against one server stand-in on serverData, the second a second after the first; their outputs.</summary>
    public static (string, string) PlayTogether(string serverData, string first, string firstScript, string second, string secondScript)
    {
        string[] outputs = PlayTogether(serverData, (first, firstScript), (second, secondScript));
        return (outputs[0], outputs[1]);
    }

    /// <summary>Players (data folder, script) at once against one server stand-in on serverData, each a second after the one before; their outputs.</summary>
    public static string[] PlayTogether(string serverData, params (string data, string script)[] players)
    {
        var server = GamePlayer.ServerProcess.EnsureRunning(GamePlayer.Game.RepoRoot, serverData);
        try
        {
            var runs = new System.Threading.Tasks.Task<string>[players.Length];
            for (int i = 0; i < players.Length; i++)
            {
                var (data, script) = players[i];
                runs[i] = System.Threading.Tasks.Task.Run(() => Play(data, script, server: false));
                System.Threading.Thread.Sleep(1000);
            }
            return System.Array.ConvertAll(runs, r => r.Result);
        }
        finally
        {
            if (server != null) server.Stop();
        }
    }

    /// <summary>A device whose save (ss_playerarchiving) holds this economy.</summary>
    public static string Device(object economy)
    {
        string save = JsonSerializer.Serialize(new { player = new { economy } });
        return NewDataFolder(JsonSerializer.Serialize(new { strings = new Dictionary<string, string> { { "ss_playerarchiving", save } } }));
    }

    /// <summary>A device whose PlayerPrefs.json holds the given save.</summary>
    public static string NewDataFolder(string playerPrefs)
    {
        string d = NewDataFolder();
        File.WriteAllText(Path.Combine(d, "PlayerPrefs.json"), playerPrefs);
        return d;
    }

    /// <summary>The device id the Player gives a data folder (this machine and the folder).</summary>
    public static string DeviceId(string data)
    {
        return System.Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(System.Environment.MachineName + Path.GetFullPath(data)))).ToLowerInvariant();
    }

    /// <summary>A value of the shared remote config (CloudPlayerPrefs.SharedInstance), as JSON.</summary>
    public static void Shared(string key, object value)
    {
        CloudPlayerPrefs.SharedInstance.SetString(key, JsonSerializer.Serialize(value));
    }

    /// <summary>An economy command through the game's local command handler, and its reply.</summary>
    public static Backend.JsonResponse Command(string action, object param)
    {
        Backend.JsonResponse reply = null;
        NetCheckCommand.Instance.oparateCommand("/economy/" + action, action, SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(JsonSerializer.Serialize(param)), r => reply = r);
        return reply;
    }
}
