// Stand-in for the game's servers on 127.0.0.1: start-up, arguments and the HTTP loop.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace StandInServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 18080;
            string env = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            if (!string.IsNullOrEmpty(env)) port = int.Parse(env);
            string dataDir = Path.Combine(Directory.GetCurrentDirectory(), "server-data");
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[++i]);
                else if (args[i] == "--data") dataDir = Path.GetFullPath(args[++i]);
            }
            string baseDir = Path.Combine(AppContext.BaseDirectory, "data");
            var files = new Files(baseDir, dataDir);
            var accounts = new Accounts(Path.Combine(dataDir, "accounts.json"));
            var routes = new Routes(files, accounts);
            new SocialServer(accounts).Start(int.Parse(Environment.GetEnvironmentVariable("GAME_SOCIAL_PORT") ?? "9008"));

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            RoomServer.Instance.Start(port);
            Console.WriteLine("server: listening on http://127.0.0.1:" + port + "/ (data " + dataDir + ")");
            ChatServer.Start();
            while (listener.IsListening)
            {
                HttpListenerContext ctx = listener.GetContext();
                Task.Run(() => { if (ctx.Request.IsWebSocketRequest) RoomServer.Instance.Accept(ctx); else Handle(routes, ctx); });
            }
            return 0;
        }

        static void Handle(Routes routes, HttpListenerContext ctx)
        {
            try
            {
                string body;
                using (var sr = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = sr.ReadToEnd();
                string baseUrl = "http://" + ctx.Request.Url.Authority;
                Reply reply = routes.Dispatch(ctx.Request.HttpMethod, ctx.Request.Url.AbsolutePath, ctx.Request.QueryString, body, baseUrl, ctx.Request.RemoteEndPoint.Address.ToString());
                Console.WriteLine("server: " + ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery + " -> " + reply.Status);
                ctx.Response.StatusCode = reply.Status;
                ctx.Response.ContentType = reply.ContentType;
                ctx.Response.ContentLength64 = reply.Body.Length;
                ctx.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
            }
            catch (Exception ex)
            {
                Console.WriteLine("server: error " + ex.Message);
                ctx.Response.StatusCode = 500;
            }
            finally
            {
                ctx.Response.Close();
            }
        }
    }

    public class Reply
    {
        public int Status = 200;
        public string ContentType = "application/json";
        public byte[] Body;

        public static Reply Json(JsonNode node, int status = 200)
        {
            return new Reply { Status = status, Body = Encoding.UTF8.GetBytes(node.ToJsonString()) };
        }

        public static Reply Bytes(byte[] data)
        {
            return new Reply { ContentType = "application/octet-stream", Body = data };
        }

        public static Reply Error(string message, int status = 200)
        {
            return Json(new JsonObject { ["status"] = "error", ["error"] = message }, status);
        }
    }
}
