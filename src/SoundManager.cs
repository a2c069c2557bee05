/*
 * Plays 2D sound effects through one AudioSource, looking clips up by name or picking a random
 * button clip. The name map is built once in Awake from the inspector list. Volume is read from
 * settings when non-shared cloud prefs load, and it is muted and restored around background and
 * foreground transitions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class SoundManager : MonoBehaviour
{
    [Serializable]
    public struct SoundItem
    {
        public string name;
        public AudioClip clip;
    }

    public static SoundManager Instance = null;
    private float _soundVolume;

    public AudioSource sounds2D;

    public List<SoundManager.SoundItem> sounds = new List<SoundManager.SoundItem>();
    private Dictionary<string, AudioClip> _sounds = new Dictionary<string, AudioClip>();

    public List<AudioClip> buttonSounds = new List<AudioClip>();

    private float soundVolume = 1f;

    void Awake()
    {
        if (SoundManager.Instance == null)
        {
            SoundManager.Instance = this;
            InitDictionary();
            CloudPlayerPrefs.OnLoaded += OnPrefsLoad;
        } 
    }

    void OnDestroy()
    {
        CloudPlayerPrefs.OnLoaded -= OnPrefsLoad;
    }

    void OnPrefsLoad(CloudPlayerPrefs prefs)
    {
        if (!prefs.IsShared)
        {
            UpdateVolume();
        } 
    }

    void UpdateVolume()
    {
        soundVolume = SettingsManager.Instance.GetFloatByName("sound_volume");
        SetVolume(soundVolume);
    }
    
    void InitDictionary()
    {
        _sounds.Clear();
        for (int i = 0; i < sounds.Count; ++i )
        {
            // Dictionary.Add throws on a repeated name, so each SoundItem name must be unique.
            _sounds.Add(sounds[i].name, sounds[i].clip);
        }
    }

    public void SetVolume(float volume)
    {
        soundVolume = volume;
        sounds2D.volume = soundVolume;
    }

    public float GetVolume()
    {
        return sounds2D.volume;
    }

    public void OnSoundWillEnterForeground()
    {
        Debug.Log("jdoe : OnSoundWillEnterForeground _soundVolume is " + _soundVolume);
        // If nothing was saved, or the saved level was zero, this falls back to the source's
        // current volume.
        if (0 >= _soundVolume)
        {
            _soundVolume = GetVolume();
        }
        SetVolume(_soundVolume);
    }

    /// <summary>
    /// Remembers the current volume so OnSoundWillEnterForeground can restore it, then mutes.
    /// </summary>
    public void OnSoundWillEnterBackground()
    {
        _soundVolume = GetVolume();
        Debug.Log("jdoe : OnSoundWillEnterBackground _soundVolume is " + _soundVolume);
        SetVolume(0);
    }
	// Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PlaySound(string soundID)
    {
        if (_sounds.ContainsKey(soundID))
        {
            PlaySound2D(_sounds[soundID]);
        }
    }

    public void PlayButtonSound()
    {
        // Random.Range with ints excludes the upper bound, so every index it returns is valid; the
        // list needs at least one clip.
        PlaySound2D(buttonSounds[UnityEngine.Random.Range(0, buttonSounds.Count)]);
    }

    public void PlaySound2D(AudioClip clip)
    {
        if (sounds2D != null)
        {
            // PlayOneShot scales by soundVolume on top of sounds2D.volume, and SetVolume sets
            // both, so a setting of 0.5 plays at about 0.25.
            sounds2D.PlayOneShot(clip, soundVolume);
        }
    }
}
