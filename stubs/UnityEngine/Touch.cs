// Stand-in for UnityEngine.Touch (InputLegacyModule): one finger on the screen.
namespace UnityEngine
{
    public struct Touch
    {
        internal Touch(int fingerId, Vector2 position, TouchPhase phase)
        {
            this.fingerId = fingerId;
            this.position = position;
            this.phase = phase;
        }

        public int fingerId { get; }
        public Vector2 position { get; }
        public TouchPhase phase { get; }
    }
}
