// Stand-in for UnityEngine.AudioBehaviour (AudioModule): base of the audio components.
namespace UnityEngine
{
    public class AudioBehaviour : Behaviour
    {
    }
}
