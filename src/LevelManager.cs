// Track scenes and career tracks (read from Resources/Levels.json), the selected level, and career stars and crowns.
using System;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Seasons group tracks by showId / 6, so showIds 0 to 5 are season 0 and 6 to 11 are season 1.
    /// </summary>
    const int TracksPerSeason = 6;
    static LevelManager _instance;

    public static LevelManager Instance
    {
        get
        {
            // With no instance yet, a persistent GameObject gets a LevelManager. AddComponent runs
            // its Awake right away, which sets _instance, so the new component is returned.
            if (_instance == null)
            {
                var go = new GameObject("LevelManager");
                DontDestroyOnLoad(go);
                go.AddComponent<LevelManager>();
            }
            return _instance;
        }
        set { _instance = value; }
    }

    public List<SceneConfig> scenes = new List<SceneConfig>();
    public List<TrackDef> tracks = new List<TrackDef>();
    public bool IsSelectedLevelRandom;
    public string LastPlayedSceneConfig;
    public bool m_bShowRateFlag;
    public bool bIsFirstPassEarlyBouns;
    string _selected;

    void Awake()
    {
        // A second LevelManager leaves the first in place and loads nothing.
        if (_instance != null && _instance != this) return;
        _instance = this;
        var text = Resources.Load<TextAsset>("Levels");
        JsonObject json = text != null ? text.text.ToJson() : null;
        // A missing or unparsable Levels asset leaves both lists empty.
        if (json == null) return;
        foreach (JsonObject s in json.GetArray("scenes"))
        {
            var sc = new SceneConfig();
            sc.sceneName = s.GetString("sceneName", string.Empty);
            // sceneIds and friendlyName default to sceneName.
            sc.sceneIds = s.GetString("sceneIds", sc.sceneName);
            sc.friendlyName = s.GetString("friendlyName", sc.sceneName);
            sc.country = s.GetString("country", string.Empty);
            sc.length = s.GetString("length", string.Empty);
            sc.type = s.GetString("type", string.Empty);
            sc.hiddenLevel = s.GetBool("hiddenLevel", false);
            sc.lockedLevel = s.GetBool("lockedLevel", false);
            sc.personalLevel = s.GetBool("personalLevel", false);
            scenes.Add(sc);
        }
        foreach (JsonObject t in json.GetArray("tracks"))
        {
            TrackDef td = ScriptableObject.CreateInstance<TrackDef>();
            // trackID defaults to the number of tracks loaded before this one, and showId defaults
            // to trackID.
            td.trackID = t.GetInt("trackID", tracks.Count);
            td.showId = t.GetInt("showId", td.trackID);
            td.trackName = t.GetString("trackName", string.Empty);
            td.lapCount = t.GetInt("lapCount", 3);
            td.boss = t.GetBool("boss", false);
            // A missing opponents or crownGhosts array counts as empty.
            foreach (JsonObject o in t.GetArray("opponents") ?? new JsonArray())
            {
                var ai = new AIDef();
                ai.difficulty = o.GetFloat("difficulty");
                ai.boostUsage = o.GetFloat("boostUsage");
                ai.looseSteering = o.GetFloat("looseSteering");
                ai.rubberband = o.GetFloat("rubberband");
                ai.upgrades = o.GetFloat("upgrades");
                td.opponents.Add(ai);
            }
            // The crown ghosts: recorded runs (highscore records) in Resources.
            foreach (object g in t.GetArray("crownGhosts") ?? new JsonArray())
                td.crownGhosts.Add(Resources.Load<TextAsset>((string)g));
            // OnInit runs only after every field, opponent and crown ghost has been filled in.
            td.OnInit();
            tracks.Add(td);
        }
        // Tracks are kept in showId order, whatever order the file lists them in.
        tracks.Sort((a, b) => a.showId.CompareTo(b.showId));
    }

    /// <summary>
    /// An unknown scene name is added as a bare config named after itself, so later lookups return
    /// that same object.
    /// </summary>
    public SceneConfig GetSceneConfig(string sceneName)
    {
        SceneConfig sc = scenes.Find(s => s.sceneName == sceneName);
        if (sc == null)
        {
            sc = new SceneConfig { sceneName = sceneName, sceneIds = sceneName, friendlyName = sceneName };
            scenes.Add(sc);
        }
        return sc;
    }

    List<SceneConfig> Playable()
    {
        var list = scenes.FindAll(s => !s.hiddenLevel && !s.lockedLevel);
        // Hidden and locked scenes are left out, unless that would leave none; then every scene is
        // a candidate.
        return list.Count > 0 ? list : scenes;
    }

    public SceneConfig GetSceneConfigByRandom()
    {
        var list = Playable();
        // The int overload of Random.Range excludes its maximum, so the index runs from 0 to Count
        // - 1.
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    // The chosen level, or a random playable one when "random" is selected.
    public SceneConfig GetSelectSceneConfig()
    {
        if (IsSelectedLevelRandom || string.IsNullOrEmpty(_selected))
        {
            SceneConfig sc = GetSceneConfigByRandom();
            // Outside random mode the first random pick is remembered, so later calls keep
            // returning it; in random mode every call picks again.
            if (!IsSelectedLevelRandom) _selected = sc.sceneName;
            return sc;
        }
        return GetSceneConfig(_selected);
    }

    public void SetSelectSceneConfig(string sceneName)
    {
        // Picking a level leaves random mode.
        IsSelectedLevelRandom = false;
        _selected = sceneName;
    }

    public void SetRandomLevel()
    {
        IsSelectedLevelRandom = true;
    }

    public void ClearRandom()
    {
        IsSelectedLevelRandom = false;
    }

    public int GetTrackCount()
    {
        return tracks.Count;
    }

    public TrackDef GetTrackByShowId(int showId)
    {
        // Returns null when no track has this showId.
        return tracks.Find(t => t.showId == showId);
    }

    public TrackDef GetTrackByTrackId(int trackId)
    {
        return tracks.Find(t => t.trackID == trackId);
    }

    public int GetTrackStars(int trackId)
    {
        // Stars and crowns are stored per trackID in CloudPlayerPrefs and read as 0 until first
        // set.
        return CloudPlayerPrefs.Instance.GetInt("career_track" + trackId + "_stars", 0);
    }

    public int GetTrackCrowns(int trackId)
    {
        return CloudPlayerPrefs.Instance.GetInt("career_track" + trackId + "_crowns", 0);
    }

    public int GetTrackStarsByShowId(int showId)
    {
        TrackDef t = GetTrackByShowId(showId);
        return t == null ? 0 : GetTrackStars(t.trackID);
    }

    public int GetTrackStarsByShowID(int showId)
    {
        // Same result as GetTrackStarsByShowId.
        return GetTrackStarsByShowId(showId);
    }

    // A career track opens once the one before it has at least one star.
    public bool IsTrackLocked(TrackDef track)
    {
        // A null track counts as locked and showId 0 is always open; the track before is the one
        // whose showId is one lower.
        if (track == null) return true;
        if (track.showId == 0) return false;
        return GetTrackStarsByShowId(track.showId - 1) <= 0;
    }

    // Stars by place (1st 3, 2nd 2, 3rd 1) and crowns by crown ghosts beaten each keep their best;
    // the result goes to the economy's career command, which gives the chests of the new medals.
    public void CompleteTrack(TrackDef track, int placement, int ghostsBeaten)
    {
        // The clamp also covers the edges: placement 4 or worse gives 0 stars, and placement 0 or
        // below still gives 3.
        int stars = Mathf.Clamp(4 - placement, 0, 3);
        // This is read before any best is stored, so it is true only for the first finish that
        // earns a star on this track.
        bIsFirstPassEarlyBouns = GetTrackStars(track.trackID) <= 0 && stars > 0;
        if (stars > GetTrackStars(track.trackID))
            CloudPlayerPrefs.Instance.SetInt("career_track" + track.trackID + "_stars", stars);
        if (ghostsBeaten > GetTrackCrowns(track.trackID))
            CloudPlayerPrefs.Instance.SetInt("career_track" + track.trackID + "_crowns", ghostsBeaten);
        if (stars > 0) m_bShowRateFlag = true;
        // Saved before the request goes out, and no response handler is given, so the stored
        // result stands whatever the server does.
        CloudPlayerPrefs.Instance.Save();
        // The request carries the track id, the placement and the number of ghosts beaten.
        EconomyHelper.Send("/career/finishNew", new JsonObject { { "trackId", track.trackID }, { "showPos", placement }, { "stars", ghostsBeaten } }, null);
    }

    int Sum(int season, Func<TrackDef, int> f)
    {
        int n = 0;
        // A negative season sums over every track; otherwise only tracks with showId / 6 equal to
        // it count, so season 1 covers showIds 6 to 11.
        foreach (TrackDef t in tracks)
            if (season < 0 || t.showId / TracksPerSeason == season) n += f(t);
        return n;
    }

    public int GetCollectedStars(int season) { return Sum(season, t => GetTrackStars(t.trackID)); }
    public int GetCollectedStars() { return GetCollectedStars(-1); }
    /// <summary>
    /// Each track can give at most 3 stars.
    /// </summary>
    public int GetTotalStars(int season) { return Sum(season, t => 3); }
    public int GetTotalStars() { return GetTotalStars(-1); }
    public int GetCollectedCrowns(int season) { return Sum(season, t => GetTrackCrowns(t.trackID)); }
    public int GetCollectedCrowns() { return GetCollectedCrowns(-1); }
    /// <summary>
    /// A track's crown count is its number of crown ghosts.
    /// </summary>
    public int GetTotalCrowns(int season) { return Sum(season, t => t.crownGhosts.Count); }
    public int GetTotalCrowns() { return GetTotalCrowns(-1); }
}
