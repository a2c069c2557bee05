// Stand-in for the update CDN and config store: the server's own data files and the bundle folders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace StandInServer
{
    public class Files
    {
        public const string BundleConfigName = "BundleConfig.txt";
        readonly string _dir, _overrides;
        // bundle version -> file name -> md5
        readonly Dictionary<string, Dictionary<string, string>> _md5 = new Dictionary<string, Dictionary<string, string>>();

        // A data file of the same name in the overrides folder (the server's --data folder) is used instead.
        public Files(string dir, string overrides)
        {
            _dir = dir;
            _overrides = overrides;
            string bundles = Path.Combine(dir, "bundles");
            if (!Directory.Exists(bundles)) return;
            foreach (string verDir in Directory.GetDirectories(bundles))
            {
                var list = new Dictionary<string, string>();
                foreach (string f in Directory.GetFiles(verDir))
                {
                    if (Path.GetFileName(f) == BundleConfigName) continue;
                    using (var md5 = MD5.Create())
                    using (var fs = File.OpenRead(f))
                        list[Path.GetFileName(f)] = Convert.ToHexString(md5.ComputeHash(fs)).ToLowerInvariant();
                }
                _md5[Path.GetFileName(verDir)] = list;
            }
        }

        // The server's own data folder (--data), where it keeps what players send.
        public string DataDir { get { return _overrides; } }

        public JsonNode Load(string name)
        {
            string own = Path.Combine(_overrides, name);
            return JsonNode.Parse(File.ReadAllText(File.Exists(own) ? own : Path.Combine(_dir, name)));
        }

        // The bundle config of one version: each file with its name, md5 and size.
        public JsonObject BundleConfig(string version)
        {
            Dictionary<string, string> list;
            if (!_md5.TryGetValue(version, out list)) return null;
            var entries = new JsonObject();
            foreach (var kv in list)
            {
                long size = new FileInfo(Path.Combine(_dir, "bundles", version, kv.Key)).Length;
                entries[kv.Key] = new JsonObject { ["BundleName"] = kv.Key, ["BundleMd5"] = kv.Value, ["BundleSize"] = size };
            }
            return new JsonObject { ["BundleVersion"] = version, ["BundleConfig"] = entries };
        }

        public byte[] BundleFile(string version, string name)
        {
            Dictionary<string, string> list;
            if (!_md5.TryGetValue(version, out list) || !list.ContainsKey(name)) return null;
            return File.ReadAllBytes(Path.Combine(_dir, "bundles", version, name));
        }
    }
}
