// Stand-in for the maker's U2 framework: Utils, scene-object helpers.
using System.Collections.Generic;
using UnityEngine;

namespace U2
{
    public static class Utils
    {
        // Unity's built-in layers; other names get the next free user layer (8..31) on first use.
        static readonly Dictionary<string, int> Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };
        static int _nextLayer = 8;

        public static void SetAllChildrenLayer(GameObject go, string layerName)
        {
            if (go == null) return;
            int layer;
            if (!Layers.TryGetValue(layerName, out layer))
            {
                layer = _nextLayer < 32 ? _nextLayer++ : 0;
                Layers[layerName] = layer;
            }
            SetLayer(go.transform, layer);
        }

        static void SetLayer(Transform t, int layer)
        {
            t.gameObject.layer = layer;
            for (int i = 0; i < t.childCount; i++) SetLayer(t.GetChild(i), layer);
        }
    }
}
