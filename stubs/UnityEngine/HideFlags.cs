// Stand-in for UnityEngine.HideFlags: editor visibility and saving of an object.
using System;
namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        DontSave = 52,
        HideAndDontSave = 61
    }
}
