// Stand-in for UnityEngine.AssetBundleManifest (AssetBundleModule): each bundle's dependencies, read from the manifest bundle.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
    public class AssetBundleManifest : Object
    {
        private readonly Dictionary<string, string[]> m_Dependencies;

        internal AssetBundleManifest(Dictionary<string, string[]> dependencies)
        {
            m_Dependencies = dependencies;
        }

        // Direct and indirect dependencies, each once.
        public string[] GetAllDependencies(string assetBundleName)
        {
            List<string> all = new List<string>();
            Collect(assetBundleName, all);
            all.Remove(assetBundleName);
            return all.ToArray();
        }

        private void Collect(string bundle, List<string> all)
        {
            string[] deps;
            if (bundle == null || !m_Dependencies.TryGetValue(bundle, out deps)) return;
            foreach (string d in deps)
            {
                if (all.Contains(d)) continue;
                all.Add(d);
                Collect(d, all);
            }
        }
    }
}
