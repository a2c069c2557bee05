// Stand-in for AVPro Video: ErrorCode reported with an Error event.
namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode
    {
        None = 0,
        LoadFailed = 100,
        DecodeFailed = 200
    }
}
