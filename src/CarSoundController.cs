// Plays a car's impact and landing sounds at the strength given, and mutes/unmutes them.
using UnityEngine;

/// <summary>
/// Volume is clamped to 0..1 before playing. Muting both blocks new clips and mutes the source, so
/// clips already playing go silent too.
/// </summary>
public class CarSoundController : MonoBehaviour
{
    public CarSoundsShared sharedSounds;
    public AudioSource source;
    bool _muted;

    void Awake()
    {
        // Without an assigned source, one on the object is reused or a new one is added.
        if (source == null) source = GetComponent<AudioSource>() ?? gameObject.AddComponent<AudioSource>();
    }

    void Play(AudioClip clip, float volume)
    {
        if (_muted || clip == null || source == null) return;
        source.PlayOneShot(clip, Mathf.Clamp01(volume));
    }

    /// <summary>
    /// Without sharedSounds these play nothing; a missing clip is skipped in Play.
    /// </summary>
    public void PlayCarHit(float v) { if (sharedSounds != null) Play(sharedSounds.carHit, v); }
    public void PlayWorldHit(float v) { if (sharedSounds != null) Play(sharedSounds.worldHit, v); }
    public void PlayLandingHit(float v) { if (sharedSounds != null) Play(sharedSounds.landingHit, v); }
    public void mute() { _muted = true; if (source != null) source.mute = true; }
    public void recoverSound() { _muted = false; if (source != null) source.mute = false; }
}
