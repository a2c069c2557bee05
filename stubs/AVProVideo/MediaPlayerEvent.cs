// Stand-in for AVPro Video: MediaPlayerEvent, the player's event (player, event type, error code) with its listeners.
using System;
using UnityEngine.Events;

namespace RenderHeads.Media.AVProVideo
{
    public class MediaPlayerEvent : UnityEventBase
    {
        public enum EventType
        {
            MetaDataReady,
            ReadyToPlay,
            Started,
            FirstFrameReady,
            FinishedPlaying,
            Closing,
            Error
        }

        /// <summary>
        /// Takes a System.Action, unlike AVPro Video, whose UnityEvent-based listeners are
        /// UnityAction delegates.
        /// </summary>
        public void AddListener(Action<MediaPlayer, EventType, ErrorCode> call) { AddCall(call); }

        public void RemoveListener(Action<MediaPlayer, EventType, ErrorCode> call) { RemoveCall(call); }

        public void Invoke(MediaPlayer mp, EventType et, ErrorCode error)
        {
            foreach (Action<MediaPlayer, EventType, ErrorCode> call in GetCalls()) call(mp, et, error);
        }
    }
}
