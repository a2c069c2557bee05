// In-game debug console entry points; lines go to the Unity log.
using UnityEngine;

public static class CustomConsole
{
    public static void Log(string message)
    {
        Debug.Log("[Console] " + message);
    }

    public static void LogError(string message)
    {
        Debug.LogError("[Console] " + message);
    }
}
