/*
 * Creates video views by instantiating the Resources prefab at Video/AVProVideo and returning its
 * VideoController. The configuring overload sets loop, then parent, path and rect, then the event
 * handler. The short overload passes Rect.zero, so no rescale happens, and loop stays false.
 */
using UnityEngine;
using RenderHeads.Media.AVProVideo;
public class VideoManager : Singleton<VideoManager>
{
    public VideoController CreateVideoView()
    {
        GameObject instance = MonoBehaviour.Instantiate(Resources.Load("Video/AVProVideo") as GameObject) as GameObject;
        return instance != null ? instance.GetComponent<VideoController>() : null;
    }

    public VideoController CreateVideoView(Transform parent, string videoPath, Rect rect, System.Action<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode> action = null, bool loop = false)
    {
        var videoController = CreateVideoView();
        // A null controller is returned as it is, with no setup.
        if (videoController != null)
        {
            videoController.SetVideoLoop(loop);
            videoController.SetVideo(parent, videoPath, rect);
            videoController.SetVideoEvent(action);
        }

        return videoController;
    }

    public VideoController CreateVideoView(Transform parent, string videoPath, System.Action<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode> action = null)
    {

        return CreateVideoView(parent, videoPath, Rect.zero, action);
    }


}
