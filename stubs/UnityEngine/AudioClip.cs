// Stand-in for UnityEngine.AudioClip (AudioModule): a sound of a given length with no samples; always loaded.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal AudioClip() { }

        internal AudioClip(float length)
        {
            this.length = length;
        }

        public float length { get; private set; }

        public AudioDataLoadState loadState
        {
            get { return AudioDataLoadState.Loaded; }
        }
    }
}
