// The prefabs that bundles or menus name by kind ("prefab" of a GameObject asset, a Resources path), made as the editor had built them; models stay blank.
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
                case "SelectionOption": return Labelled(Model(kind, typeof(UnityEngine.UI.Button), typeof(ButtonHelper)));
                default: return null;
            }
        }

        static GameObject Labelled(GameObject button)
        {
            new GameObject("Label").AddComponent<TMPro.TextMeshProUGUI>().transform.SetParent(button.transform, false);
            return button;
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
