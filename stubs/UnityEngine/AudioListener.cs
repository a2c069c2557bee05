// Stand-in for UnityEngine.AudioListener (AudioModule): the ears of the scene; there is no audio device.
namespace UnityEngine
{
    public sealed class AudioListener : AudioBehaviour
    {
    }
}
