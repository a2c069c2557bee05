/*
 * Asset holding the music track list: it preloads each entry's clips, looks up a track by its
 * MusicName, and picks a random track flagged as race music.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicConfig : ScriptableObject
{
    public List<MusicInfo> musicInfos = new List<MusicInfo>();

    public void LoadAudio()
    {
        int musicCount = musicInfos.Count;
        for (int i = 0; i < musicCount; i++)
        {
            if (null == musicInfos[i])
            {
                continue;
            }

            musicInfos[i].LoadAudio();
        }
    }

    public MusicInfo GetMusicByName(MusicName name)
    {
        return musicInfos.Find(mi => mi.name == name);
    }

    /// <summary>
    /// Returns null when no entry has isRace set; the integer Random.Range excludes its upper
    /// bound, so every race entry can be picked.
    /// </summary>
    public MusicInfo GetRaceMusicByRandom()
    {
        MusicInfo res = null;

        List<MusicInfo> raceMusics = musicInfos.FindAll(mi => mi.isRace);
        if (!Utils.ListIsNullOrEmpty(raceMusics))
        {
            res = raceMusics[Random.Range(0, raceMusics.Count)];
        }

        return res;
    }
}
