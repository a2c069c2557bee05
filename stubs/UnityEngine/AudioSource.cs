// GENERATED SKELETON (UnityEngine.AudioModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public sealed partial class AudioSource : UnityEngine.AudioBehaviour
    {
        public UnityEngine.AudioClip clip { get; set; }
        public bool isPlaying { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public void Play() { }
        public void PlayOneShot(UnityEngine.AudioClip clip, float volumeScale) { }
        public float volume { get; set; }
    }
}

