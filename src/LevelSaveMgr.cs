// Career results not yet confirmed by the server, kept in PlayerPrefs until FinishCareerRaceRepair succeeds.
using System;
using UnityEngine;

public class LevelSaveMgr : Singleton<LevelSaveMgr>
{
    static string Key(int trackId) { return "level_save_" + trackId; }

    public LevelTrackSave GetTrackSave(int trackId)
    {
        string s = PlayerPrefs.GetString(Key(trackId), string.Empty);
        return string.IsNullOrEmpty(s) ? null : JsonUtility.FromJson<LevelTrackSave>(s);
    }

    public bool IsNewRecord(int trackId) { return GetTrackSave(trackId) != null; }

    public void DeleteLevel(int trackId)
    {
        PlayerPrefs.DeleteKey(Key(trackId));
        PlayerPrefs.Save();
    }

    // Re-sends a career finish to the economy's career command; the callback gets (ok, code).
    public void FinishCareerRaceRepair(int showPos, int stars, int trackId, Action<bool, int> callback)
    {
        var body = new SimpleJson.JsonObject();
        body["trackId"] = trackId;
        body["showPos"] = showPos;
        body["stars"] = stars;
        EconomyHelper.Send("/career/finishNew", body, r =>
        {
            if (callback != null) callback(r.success, r.json.GetInt("code", r.success ? 0 : -1));
        });
    }
}
