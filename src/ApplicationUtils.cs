// Ends the application.
using UnityEngine;

public static class ApplicationUtils
{
    /// <summary>
    /// Logs before quitting; in the editor, Application.Quit does nothing.
    /// </summary>
    public static void KillApplication()
    {
        Debug.Log("KillApplication");
        Application.Quit();
    }
}
