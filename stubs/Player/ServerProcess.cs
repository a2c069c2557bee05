// Starts the server stand-in (stubs/Server) on 127.0.0.1 when nothing listens on its port yet.
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace GamePlayer
{
    public class ServerProcess
    {
        Process process;

        public static int Port
        {
            get
            {
                string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
                return url != null ? new Uri(url).Port : 18080;
            }
        }

        static bool Listening(int port)
        {
            try { using (var c = new TcpClient()) { c.Connect("127.0.0.1", port); return true; } }
            catch (SocketException) { return false; }
        }

        public static ServerProcess EnsureRunning(string root, string dataDir)
        {
            int port = Port;
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
            if (Listening(port)) return null;
            string dll = Path.Combine(root, "stubs", "Server", "bin", "Debug", "net10.0", "Server.dll");
            var info = File.Exists(dll)
                ? new ProcessStartInfo("dotnet", $"\"{dll}\" --port {port} --data \"{dataDir}\"")
                : new ProcessStartInfo("dotnet", $"run --project \"{Path.Combine(root, "stubs", "Server")}\" -- --port {port} --data \"{dataDir}\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            var p = new ServerProcess { process = Process.Start(info) };
            p.process.OutputDataReceived += (s, e) => { if (e.Data != null) Console.WriteLine("[server] " + e.Data); };
            p.process.ErrorDataReceived += (s, e) => { if (e.Data != null) Console.WriteLine("[server] " + e.Data); };
            p.process.BeginOutputReadLine();
            p.process.BeginErrorReadLine();
            for (int i = 0; i < 600 && !Listening(port); i++)
            {
                if (p.process.HasExited) throw new Exception("the server stand-in did not start");
                Thread.Sleep(100);
            }
            return p;
        }

        public void Stop()
        {
            try
            {
                if (!process.HasExited) process.Kill(true);
                process.WaitForExit(5000);
            }
            catch (InvalidOperationException) { }
        }
    }
}
