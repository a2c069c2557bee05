// Stand-in for UnityEngine.AudioSource (AudioModule): plays nothing, but isPlaying follows Play, PlayOneShot and the clips' lengths.
namespace UnityEngine
{
    public sealed class AudioSource : AudioBehaviour
    {
        private AudioClip m_Clip;
        private bool m_Playing;
        private float m_StartTime;
        private float m_OneShotEnd;
        private float m_Volume = 1f;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; m_Playing = false; }
        }

        public bool loop { get; set; }
        public bool mute { get; set; }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = value < 0 ? 0 : value > 1 ? 1 : value; }
        }

        public bool isPlaying
        {
            get { return (m_Playing && m_Clip != null && (loop || Time.time - m_StartTime < m_Clip.length)) || Time.time < m_OneShotEnd; }
        }

        public void Play()
        {
            m_Playing = true;
            m_StartTime = Time.time;
        }

        /// <summary>
        /// volumeScale is ignored in this stub, unlike Unity, where it scales the one-shot's
        /// volume.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null && Time.time + clip.length > m_OneShotEnd) m_OneShotEnd = Time.time + clip.length;
        }
    }
}
