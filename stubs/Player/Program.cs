// Stand-in for the Unity player: makes the scenes by name, runs the frame loop and reads typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GamePlayer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = "PlayerData", script = null;
            bool server = true;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data") data = args[++i];
                else if (args[i] == "--script") script = args[++i];
                else if (args[i] == "--no-server") server = false;
            }
            var game = new Game(data, server);
            try
            {
                game.Start();
                TextReader input = script != null ? new StreamReader(script) : Console.In;
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0 || line.StartsWith("#")) continue;
                    Console.WriteLine("> " + line);
                    if (!game.Command(line)) break;
                }
            }
            finally
            {
                game.Stop();
            }
            return 0;
        }
    }

    /// <summary>One run of the game: the start, the frame loop and the commands of DESIGN.md.</summary>
    public class Game
    {
        public static readonly int FramesPerSecond = 30;
        readonly string dataPath;
        readonly bool startServer;
        ServerProcess server;

        public Game(string dataPath, bool startServer)
        {
            this.dataPath = Path.GetFullPath(dataPath);
            this.startServer = startServer;
        }

        public static string RepoRoot
        {
            get
            {
                foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                    for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                        if (File.Exists(Path.Combine(d.FullName, "src", "Game.csproj"))) return d.FullName;
                return Directory.GetCurrentDirectory();
            }
        }

        public void Start()
        {
            Directory.CreateDirectory(dataPath);
            PlayerLoop.Reset();
            // Unity sets persistentDataPath and deviceUniqueIdentifier itself, and both are
            // read-only there. Here both follow the --data folder (PlayerData by default). The id
            // is the lowercase hex MD5 of the machine name joined to that folder's full path, so
            // reusing a folder on the same machine keeps the same id.
            Application.persistentDataPath = dataPath;
            // Each data folder is a device of its own.
            SystemInfo.deviceUniqueIdentifier = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + dataPath))).ToLowerInvariant();
            // Unity's Resources.Load reads assets packed into the build. Here it reads
            // src/Resources under RepoRoot, which is the first folder, going up from the app or
            // working directory, that holds src/Game.csproj. Prefabs come from Prefabs.Make.
            Resources.Root = Path.Combine(RepoRoot, "src", "Resources");
            Resources.PrefabFactory = Prefabs.Make;
            Application.streamingAssetsPath = StreamingAssets();
            if (startServer) server = ServerProcess.EnsureRunning(RepoRoot, Path.Combine(dataPath, "server"));
            // Unity takes the scene list from the build settings. Here Scenes.BuildOrder supplies
            // it, SceneManager gets each scene from Scenes.Make, and loading starts at index 0.
            SceneManager.BuildScenes = Scenes.BuildOrder;
            SceneManager.SceneFactory = Scenes.Make;
            SceneManager.LoadScene(0);
        }

        /// <summary>
        /// The app's StreamingAssets: the resources shipped inside the app, packed the way the
        /// game's build packed them (ZipUtils: a .upk folder archive, LZMA-compressed).
        /// </summary>
        static string StreamingAssets()
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            string zip = Path.Combine(dir, BundleUtils.Platform + ".zip");
            if (!File.Exists(zip))
            {
                Directory.CreateDirectory(dir);
                string source = Path.Combine(RepoRoot, "stubs", "Player", "StreamingAssets", BundleUtils.Platform).Replace('\\', '/');
                string upk = zip + ".upk";
                ZipUtils.PackFolder(source, upk);
                ZipUtils.CompressFileLZMA(upk, zip);
                File.Delete(upk);
            }
            return dir;
        }

        public void Stop()
        {
            PlayerLoop.Quit();
            if (server != null) server.Stop();
        }

        /// <summary>How many times faster than real time frames run (1 = as on a device, so web replies arrive as they would).</summary>
        public float Speed = 1f;

        public void Wait(float seconds)
        {
            // Unity paces frames by the device. Here a wait is a fixed count of frames:
            // seconds×30, rounded, and at least one (0.5 s gives 15). After frame i it sleeps
            // until i/30/Speed s have passed since the start, so frames that fall behind schedule
            // run back to back.
            int frames = Math.Max(1, (int)Math.Round(seconds * FramesPerSecond));
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (int i = 1; i <= frames; i++)
            {
                PlayerLoop.RunFrame();
                int ahead = (int)(i * 1000.0 / FramesPerSecond / Speed - clock.ElapsedMilliseconds);
                if (ahead > 0) System.Threading.Thread.Sleep(ahead);
            }
        }

        public bool Command(string line)
        {
            string[] parts = line.Split(new[] { ' ' }, 2);
            string rest = parts.Length > 1 ? parts[1].Trim() : "";
            try
            {
                switch (parts[0])
                {
                    case "wait": Wait(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); break;
                    case "click": Click(rest); break;
                    case "call": Call(rest); break;
                    case "type": TypeText(rest); break;
                    case "press": Touch(rest, true); break;
                    case "release": Touch(rest, false); break;
                    case "hold": { string[] h = rest.Split(' '); Touch(h[0], true); Wait(float.Parse(h[1], System.Globalization.CultureInfo.InvariantCulture)); Touch(h[0], false); break; }
                    case "until": Until(rest); break;
                    case "speed": Speed = float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture); break;
                    case "slide": Slide(rest); break;
                    case "screen": Console.Write(Screen()); break;
                    case "quit": return false;
                    default: Console.WriteLine("unknown command: " + parts[0]); break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("command failed: " + (e.InnerException ?? e));
            }
            return true;
        }

        /// <summary>Live components on active objects that a camera would draw (no disabled Canvas above them).</summary>
        public static IEnumerable<T> Active<T>() where T : Component
        {
            return UnityEngine.Object.FindObjectsOfType<T>().Where(c => c.gameObject.activeInHierarchy && Drawn(c.transform));
        }

        static bool Drawn(Transform t)
        {
            Vector3 at = t.position;
            for (; t != null; t = t.parent)
            {
                var canvas = t.GetComponent<Canvas>();
                if (canvas != null && !canvas.enabled) return false;
                if (!InView(t.GetComponent<UnityEngine.UI.ScrollRect>(), at)) return false;
            }
            return true;
        }

        // A scroll view shows only what lies within its rectangle.
        static bool InView(UnityEngine.UI.ScrollRect view, Vector3 at)
        {
            if (view == null || view.content == null) return true;
            var corners = new Vector3[4];
            ((RectTransform)view.transform).GetWorldCorners(corners);
            return at.x >= corners[0].x && at.x <= corners[2].x && at.y >= corners[0].y && at.y <= corners[2].y;
        }

        public static string PathOf(Transform t)
        {
            string p = t.name;
            for (t = t.parent; t != null; t = t.parent) p = t.name + "/" + p;
            return p;
        }

        /// <summary>NAME is the button's object name or the end of its path (a/b); N picks the N-th of several, in screen order.</summary>
        public void Click(string rest)
        {
            string[] p = rest.Split(' ');
            int n = p.Length > 1 ? int.Parse(p[1]) : 1;
            var buttons = Active<UnityEngine.UI.Button>().Where(b => b.interactable && Named(b, p[0])).ToList();
            // A toggle pressed flips.
            var toggles = Active<UnityEngine.UI.Toggle>().Where(t => t.interactable && Named(t, p[0])).ToList();
            // Calls onClick directly instead of passing a tap through Unity's EventSystem, so the
            // button's pointer handlers and its press transition never run.
            if (buttons.Count >= n) buttons[n - 1].onClick.Invoke();
            else if (toggles.Count >= n) toggles[n - 1].isOn = !toggles[n - 1].isOn;
            else { Console.WriteLine("no active button named " + rest); return; }
            PlayerLoop.RunFrame();
        }

        static bool Named(Component c, string name)
        {
            return c.name == name || PathOf(c.transform).EndsWith("/" + name);
        }

        /// <summary>Drags the active slider named NAME (or whose path ends in NAME) to VALUE.</summary>
        public void Slide(string rest)
        {
            string[] p = rest.Split(' ');
            var slider = Active<UnityEngine.UI.Slider>().FirstOrDefault(s => s.interactable && Named(s, p[0]));
            if (slider == null) { Console.WriteLine("no active slider named " + p[0]); return; }
            slider.value = float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture);
            PlayerLoop.RunFrame();
        }

        /// <summary>A finger on the race's touch areas: left or right steering (the lower screen halves) or boost (above them).</summary>
        static void Touch(string area, bool down)
        {
            int finger = area == "left" ? 0 : area == "right" ? 1 : area == "boost" ? 2 : -1;
            if (finger < 0) { Console.WriteLine("no touch area " + area + " (left, right, boost)"); return; }
            if (!down) { Input.Release(finger); return; }
            float x = finger == 0 ? UnityEngine.Screen.width * 0.25f : UnityEngine.Screen.width * 0.75f;
            Input.Press(finger, new Vector2(x, finger == 2 ? UnityEngine.Screen.height * 0.6f : 50f));
        }

        /// <summary>Runs frames until an active text shows TEXT, for at most MAX seconds (default 120).</summary>
        void Until(string rest)
        {
            float max = 120f;
            int cut = rest.LastIndexOf(' ');
            if (cut > 0 && float.TryParse(rest.Substring(cut + 1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out max)) rest = rest.Substring(0, cut);
            else max = 120f;
            for (float t = 0; t < max; t += 1f / FramesPerSecond)
            {
                if (Active<UnityEngine.UI.Text>().Any(x => x.text != null && x.text.Contains(rest)) || Active<TMPro.TMP_Text>().Any(x => x.text != null && x.text.Contains(rest))) return;
                Wait(1f / FramesPerSecond);
            }
            Console.WriteLine("until: no text " + rest + " within " + max + " s");
        }

        public void TypeText(string rest)
        {
            string[] p = rest.Split(new[] { ' ' }, 2);
            var field = Active<UnityEngine.UI.InputField>().FirstOrDefault(f => f.name == p[0]);
            if (field == null) { Console.WriteLine("no active input field named " + p[0]); return; }
            field.SubmitText(p.Length > 1 ? p[1] : "");
            PlayerLoop.RunFrame();
        }

        public void Call(string rest)
        {
            string[] p = rest.Split(' ');
            int dot = p[0].LastIndexOf('.');
            string typeName = p[0].Substring(0, dot), method = p[0].Substring(dot + 1);
            Type type = Scenes.GameType(typeName);
            if (type == null) { Console.WriteLine("no type " + typeName); return; }
            var all = UnityEngine.Object.FindObjectsOfType<Component>().Where(type.IsInstanceOfType).ToList();
            var target = all.FirstOrDefault(c => c.gameObject.activeInHierarchy) ?? all.FirstOrDefault();
            if (target == null) { Console.WriteLine("no live " + typeName); return; }
            var args = p.Skip(1).ToArray();
            var m = type.GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null) { Console.WriteLine("no method " + p[0] + " with " + args.Length + " arguments"); return; }
            var values = m.GetParameters().Select((pi, i) => Parse(args[i], pi.ParameterType)).ToArray();
            m.Invoke(target, values);
            PlayerLoop.RunFrame();
        }

        static object Parse(string s, Type t)
        {
            if (t == typeof(int)) return int.Parse(s);
            if (t == typeof(float)) return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
            if (t == typeof(bool)) return bool.Parse(s);
            if (t.IsEnum) return Enum.Parse(t, s);
            return s;
        }

        public string Screen()
        {
            var sb = new System.Text.StringBuilder();
            foreach (var t in Active<UnityEngine.UI.Text>()) sb.AppendLine(PathOf(t.transform) + ": " + t.text);
            foreach (var t in Active<TMPro.TMP_Text>()) sb.AppendLine(PathOf(t.transform) + ": " + t.text);
            foreach (var b in Active<UnityEngine.UI.Button>()) sb.AppendLine(PathOf(b.transform) + (b.interactable ? " [button]" : " [button, disabled]"));
            foreach (var t in Active<UnityEngine.UI.Toggle>()) sb.AppendLine(PathOf(t.transform) + (t.isOn ? " [toggle on]" : " [toggle off]"));
            // The race's cars where the camera sees them: each racer's car and its place on the track (x, z).
            foreach (var c in Active<ArcadeCarController>()) sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "car {0} ({1}): {2:0.0}, {3:0.0}", c.name, c.carType, c.transform.position.x, c.transform.position.z));
            sb.AppendLine("menu: " + Scenes.OpenMenu());
            return sb.ToString();
        }
    }
}
