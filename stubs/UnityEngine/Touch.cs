// Stand-in for UnityEngine.Touch (InputLegacyModule): one finger on the screen.
namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; }
        public Vector2 position { get; }
        public TouchPhase phase { get; }
    }
}
