// Destroys the objects kept with DontDestroyOnLoad, before the game restarts from the init scene; the
// services SingletonMono made on first use are kept, as they are made and initialised once a process.
using System.Collections.Generic;
using UnityEngine;

public static class SingletonInstanceController
{
    internal static readonly HashSet<GameObject> Services = new HashSet<GameObject>();

    public static void ClearDontDestory()
    {
        // A probe kept alive lands in the DontDestroyOnLoad scene, which lists all its roots.
        var probe = new GameObject("ClearDontDestory");
        Object.DontDestroyOnLoad(probe);
        foreach (GameObject root in probe.scene.GetRootGameObjects())
        {
            if (!Services.Contains(root)) Object.Destroy(root);
        }
    }
}
