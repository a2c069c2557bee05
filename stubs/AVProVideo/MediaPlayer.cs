// Stand-in for AVPro Video: MediaPlayer; there is no video device, so opening a video reports an Error event.
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public class MediaPlayer : MonoBehaviour
    {
        public class OptionsAndroid
        {
            public string path;
        }

        public string m_VideoPath;
        public bool m_Loop;
        public bool m_AutoOpen = true;

        readonly NoVideo _video = new NoVideo();
        readonly OptionsAndroid _optionsAndroid = new OptionsAndroid();
        readonly MediaPlayerEvent _events = new MediaPlayerEvent();

        public IMediaControl Control { get { return _video; } }
        public IMediaInfo Info { get { return _video; } }
        public OptionsAndroid PlatformOptionsAndroid { get { return _optionsAndroid; } }
        public MediaPlayerEvent Events { get { return _events; } }

        void Start()
        {
            if (m_AutoOpen && !string.IsNullOrEmpty(m_VideoPath)) OpenVideo();
        }

        void OpenVideo()
        {
            Debug.Log("[AVProVideo] cannot open " + m_VideoPath + ": no video device");
            _events.Invoke(this, MediaPlayerEvent.EventType.Error, ErrorCode.LoadFailed);
        }

        // Nothing could be loaded: no size, and there is no media for play/rewind to act on.
        class NoVideo : IMediaControl, IMediaInfo
        {
            public void Play() { }
            public void Rewind() { }
            public int GetVideoWidth() { return 0; }
            public int GetVideoHeight() { return 0; }
        }
    }
}
