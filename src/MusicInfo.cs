/*
 * Describes one track by an intro clip name and a loop clip name; LoadAudio requests both with no
 * callback, while the Use methods pass a callback that receives the loaded clip.
 */
using UnityEngine;

[System.Serializable]
public class MusicInfo
{
    public MusicName name;
    public bool isRace;
    public string introName;
    public string loopName;

    public void LoadAudio()
    {
        BundleLoadManager.Instance.LoadAudio(introName, null);
        BundleLoadManager.Instance.LoadAudio(loopName, null);
    }
    public void UseIntroAudio(System.Action<AudioClip> audioClip)
    {
        BundleLoadManager.Instance.LoadAudio(introName, audioClip);
    }

    public void UseLoopAudio(System.Action<AudioClip> audioClip)
    {
        BundleLoadManager.Instance.LoadAudio(loopName, audioClip);
    }
}
