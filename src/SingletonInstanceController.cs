// Destroys every object kept with DontDestroyOnLoad, before the game restarts from the init scene.
using UnityEngine;

public static class SingletonInstanceController
{
    public static void ClearDontDestory()
    {
        // A probe kept alive lands in the DontDestroyOnLoad scene, which lists all its roots.
        var probe = new GameObject("ClearDontDestory");
        Object.DontDestroyOnLoad(probe);
        foreach (GameObject root in probe.scene.GetRootGameObjects())
        {
            Object.Destroy(root);
        }
    }
}
