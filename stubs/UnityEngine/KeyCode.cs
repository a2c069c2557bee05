// Stand-in for UnityEngine.KeyCode (InputLegacyModule): key identifiers (Unity's values).
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        Joystick1Button0 = 350
    }
}
