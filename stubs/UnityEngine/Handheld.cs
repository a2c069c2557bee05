// Stand-in for UnityEngine.Handheld: phone features; there is no device, vibration is only logged.
namespace UnityEngine
{
    public class Handheld
    {
        public static void Vibrate()
        {
            Debug.Log("Handheld.Vibrate");
        }
    }
}
