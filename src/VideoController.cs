/*
 * Places an AVPro MediaPlayer under a UI parent with a path, loop flag and optional target rect.
 * VideoEvent handles player events: at FirstFrameReady it scales the RectTransform so the video's
 * pixel size matches the stored rect. It then forwards every event to subscribers of OnVideoEvent.
 */
using System.Linq;
using UnityEngine;
using RenderHeads.Media.AVProVideo;
public class VideoController : MonoBehaviour
{
    public MediaPlayer mediaPlayer;
    public RectTransform rectTrans;
    /// <summary>
    /// Rect.zero means no target size, so FitVideoSize leaves the scale unchanged.
    /// </summary>
    Rect rect = Rect.zero;

    private void FitVideoSize(Rect rect)
    {
        if (rect != Rect.zero)
        {
            // For example, a 960x540 rect on a 1920x1080 video gives x and y scale 0.5, with z
            // kept.
            rectTrans.localScale = new Vector3(rect.width / mediaPlayer.Info.GetVideoWidth(), rect.height / mediaPlayer.Info.GetVideoHeight(), rectTrans.localScale.z);
        }
    }

    public void SetVideoLoop(bool loop)
    {
        mediaPlayer.m_Loop = loop;
    }

    void VideoEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode er)
    {
        switch (et)
        {
            case MediaPlayerEvent.EventType.FirstFrameReady:
                FitVideoSize(rect);
                break;
            default:
                break;

        }
        if (OnVideoEvent != null)
            OnVideoEvent(mp, et, er);
    }

    public void SetRect(Rect rect)
    {
        this.rect = rect;
    }

    /// <summary>
    /// Resets local scale and position after reparenting, and sets the same path both on the player
    /// and in its Android platform options.
    /// </summary>
    public void SetVideo(Transform parent, string videoPath)
    {
        transform.parent = parent;
        transform.localScale = Vector3.one;
        rectTrans.localPosition = Vector3.zero;
        mediaPlayer.m_VideoPath = videoPath;
        mediaPlayer.PlatformOptionsAndroid.path = videoPath;
    }
    /// <summary>
    /// The rect is stored first and applied only when the first frame is ready.
    /// </summary>
    public void SetVideo(Transform parent, string videoPath, Rect rect)
    {
        SetRect(rect);
        SetVideo(parent, videoPath);
    }

    public event System.Action<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode> OnVideoEvent;
    public void SetVideoEvent(System.Action<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode> e)
    {
        if (e == null)
            return;

        // Adds the handler only if that delegate is not already subscribed, so repeated calls with
        // it do not make it fire twice.
        if (OnVideoEvent == null || !OnVideoEvent.GetInvocationList().Contains(e))
            OnVideoEvent += e;
    }

}
