// Stand-in for UnityEngine.AudioDataLoadState (AudioModule): how far a clip's audio data has loaded.
namespace UnityEngine
{
    public enum AudioDataLoadState
    {
        Unloaded,
        Loading,
        Loaded,
        Failed
    }
}
