// Stand-in for AVPro Video: IMediaInfo, facts about the opened media.
namespace RenderHeads.Media.AVProVideo
{
    public interface IMediaInfo
    {
        int GetVideoWidth();
        int GetVideoHeight();
    }
}
