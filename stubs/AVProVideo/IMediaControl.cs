// Stand-in for AVPro Video: IMediaControl, playback control of the opened media.
namespace RenderHeads.Media.AVProVideo
{
    public interface IMediaControl
    {
        void Play();
        void Rewind();
    }
}
