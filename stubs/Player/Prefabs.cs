// The prefabs that bundles name by kind ("prefab" of a GameObject asset), made as the editor had built them; models stay blank.
using UnityEngine;

namespace GamePlayer
{
    public static class Prefabs
    {
        public static Object Make(string kind)
        {
            switch (kind)
            {
                case "GarageCar": return Model(kind, typeof(GarageCar), typeof(CarBaseSkin));
                default: return null;
            }
        }

        // Built inactive, as a prefab asset: its components wake in the instances.
        static GameObject Model(string name, params System.Type[] types)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            foreach (var t in types) go.AddComponent(t);
            return go;
        }
    }
}
