/*
 * Plays background music through one AudioSource: a track's intro clip plays once, a coroutine
 * waits for it to end, then the loop clip repeats. Tracks come from the MusicConfig asset, loaded
 * in Awake and reloaded on demand by CheckMusicConfigs if that failed. It also mutes and restores
 * music, every car's sounds, SoundManager and the race AudioListener when the app goes to the
 * background or returns.
 */
using System.Collections;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    /// <summary>
    /// The first instance to wake becomes Instance; later ones still run but do not replace it.
    /// </summary>
    public static MusicManager Instance = null;

    public AudioSource musicSource;
    private MusicConfig _musicConfig;
    public AudioListener CarEngineInRace; //吃鸡天气下的语音改为3d
    public void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        _musicConfig = BundleLoadManager.Instance.LoadAsset<MusicConfig>("MusicConfig");
        if (null != _musicConfig)
        {
            _musicConfig.LoadAudio();
        }
    }

    /// <summary>
    /// Retries loading the config if Awake failed and logs an exception when it is still missing,
    /// so play requests return without playing instead of throwing.
    /// </summary>
    private bool CheckMusicConfigs()
    {
        if (null == _musicConfig)
        {
            _musicConfig = BundleLoadManager.Instance.LoadAsset<MusicConfig>("MusicConfig");
            if (null != _musicConfig)
            {
                _musicConfig.LoadAudio();
            }
        }

        if (null == _musicConfig)
        {
            Debug.LogException(new System.Exception("_musicConfig is null"));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Setting a volume also unmutes, overriding the mute applied by OnMusicWillEnterBackground.
    /// </summary>
    public void SetVolume(float volume)
    {
        musicSource.mute = false;
        musicSource.volume = volume;
    }
    public float GetVolume()
    {
        return musicSource.volume;
    }

    public void SetAudioListenerInRace(AudioListener Listener)
    {
        CarEngineInRace = Listener;
    }

    /// <summary>
    /// Returns 1 when no SettingsManager exists, so music then plays at full volume.
    /// </summary>
    public float GetVolume(string name)
    {
        if (null != SettingsManager.Instance)
        {
            return SettingsManager.Instance.GetFloatByName(name);
        }

        return 1f;
    }

    //贴片播放后应该马上再播放
    private MusicInfo currentMusic;
    /// <summary>
    /// Coroutine waiting for the current intro to end. It is stopped and replaced whenever a new
    /// intro starts, so an older track's loop cannot swap in over the new clip.
    /// </summary>
    private Coroutine currentMusicCoroutine;
    public void PlayMusic(MusicName name)
    {
        if (!CheckMusicConfigs())
        {
            return;
        }

        PlayMusic(_musicConfig.GetMusicByName(name));
    }

    /// <summary>
    /// Asking for the track already current does nothing, so repeated calls don't restart it.
    /// currentMusic is set before the intro clip arrives, and playback begins in the callback.
    /// </summary>
    private void PlayMusic(MusicInfo musicInfo)
    {
        if (null == musicInfo)
        {
            return;
        }

        if (currentMusic == musicInfo)
        {
            return;
        }

        currentMusic = musicInfo;

        currentMusic.UseIntroAudio((AudioClip audioClip) =>
        {
            musicSource.volume = GetVolume("music_volume");
            musicSource.clip = audioClip;
            musicSource.Play();
            // With loop off, isPlaying turns false when the intro ends, which is what
            // PlayMusicLoop waits for.
            musicSource.loop = false;

            // 改用循环播放
            if (null != currentMusicCoroutine)
            {
                StopCoroutine(currentMusicCoroutine);
            }
            currentMusicCoroutine = StartCoroutine(PlayMusicLoop());
        });
    }

    /// <summary>
    /// Polls once per frame until the intro stops, then requests the loop clip of whichever track
    /// is current at that moment.
    /// </summary>
    IEnumerator PlayMusicLoop()
    {
        if (null == currentMusic)
        {
            yield break;
        }

        while (musicSource.isPlaying)
        {
            yield return null;
        }

        currentMusic.UseLoopAudio((AudioClip audioClip) =>
        {
            musicSource.volume = GetVolume("music_volume");
            musicSource.clip = audioClip;
            musicSource.loop = true;
            musicSource.Play();
        });
    }

    /// <summary>
    /// If the random pick is the track already playing, PlayMusic leaves it running.
    /// </summary>
    public void PlayRandomRaceMusic()
    {
        if (!CheckMusicConfigs())
        {
            return;
        }

        MusicInfo raceMusic = _musicConfig.GetRaceMusicByRandom();
        if (null == raceMusic)
        {
            return;
        }

        PlayMusic(raceMusic);

    }

    /// <summary>
    /// Unmutes the player car, all cars and ghost cars (skipping null entries), the music source
    /// and SoundManager, then re-enables the race AudioListener.
    /// </summary>
    public void OnMusicWillEnterForeground()
    {
        Debug.Log("robin : OnMusicWillEnterForeground");

        if (GameManager.Instance != null)
        {
            ArcadeCarController playerCar = GameManager.Instance.PlayerCar;
            if (playerCar != null && playerCar.carSounds != null)
            {
                playerCar.carSounds.recoverSound();
            }
            if (GameManager.Instance.Cars != null)
            {
                foreach (ArcadeCarController car in GameManager.Instance.Cars)
                {
                    if (car != null && car.carSounds != null)
                    {
                        car.carSounds.recoverSound();
                    }
                }
            }
            else
            {
                Debug.Log("robin : OnMusicWillEnterForeground GameManager.Instance.Cars == null");
            }
            if (GameManager.Instance.ghostCars != null)
            {
                foreach (ArcadeCarController ghostCar in GameManager.Instance.ghostCars)
                {
                    if (ghostCar != null && ghostCar.carSounds != null)
                    {
                        ghostCar.carSounds.recoverSound();
                    }
                }
            }
            else
            {
                Debug.Log("robin : OnMusicWillEnterForeground GameManager.Instance.ghostCars == null");
            }
        }
        if (musicSource != null)
        {
            musicSource.mute = false;
        }
        SoundManager.Instance.OnSoundWillEnterForeground();
        if (CarEngineInRace != null)
        {
            Debug.Log("robin : CarEngineInRace != null");
            CarEngineInRace.enabled = true;
        }
    }

    /// <summary>
    /// Mutes the same sources that OnMusicWillEnterForeground restores and disables the race
    /// AudioListener. SoundManager.Instance is used without a null check, so it must exist here.
    /// </summary>
    public void OnMusicWillEnterBackground()
    {
        Debug.Log("robin : OnMusicWillEnterBackground");
        if (GameManager.Instance != null)
        {
            ArcadeCarController playerCar = GameManager.Instance.PlayerCar;
            if (playerCar != null && playerCar.carSounds != null)
            {
                playerCar.carSounds.mute();
            }
            if (GameManager.Instance.Cars != null)
            {
                //停掉所有玩家的汽车音效
                foreach (ArcadeCarController car in GameManager.Instance.Cars)
                {
                    if (car != null && car.carSounds != null)
                    {
                        car.carSounds.mute();
                    }
                }
            }
            else
            {
                Debug.Log("robin : GameManager.Instance.Cars == null");
            }
            if (GameManager.Instance.ghostCars != null)
            {
                //停掉幽灵车的汽车音效
                foreach (ArcadeCarController ghostCar in GameManager.Instance.ghostCars)
                {
                    if (ghostCar != null && ghostCar.carSounds != null)
                    {
                        ghostCar.carSounds.mute();
                    }
                }
            }
            else
            {
                Debug.Log("robin : GameManager.Instance.ghostCars == null");
            }
        }
        if (musicSource != null)
        {
            musicSource.mute = true;
        }
        SoundManager.Instance.OnSoundWillEnterBackground();
        if (CarEngineInRace != null)
        {
            Debug.Log("robin : CarEngineInRace != null + CarEngineInRace.enabled = " + CarEngineInRace.enabled);
            CarEngineInRace.enabled = false;
        }
    }
}
