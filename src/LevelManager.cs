// GENERATED SKELETON (game) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class LevelManager : UnityEngine.MonoBehaviour
{
    public static LevelManager Instance;
    public bool bIsFirstPassEarlyBouns;
    public virtual void ClearRandom() { }
    public virtual void CompleteTrack(TrackDef a0, int a1, int a2) { }
    public virtual dynamic GetCollectedCrowns(int a0) { return default; }
    public virtual dynamic GetCollectedCrowns() { return default; }
    public virtual dynamic GetCollectedStars(int a0) { return default; }
    public virtual dynamic GetCollectedStars() { return default; }
    public virtual SceneConfig GetSceneConfig(dynamic a0) { return default; }
    public virtual SceneConfig GetSceneConfigByRandom() { return default; }
    public virtual SceneConfig GetSelectSceneConfig() { return default; }
    public virtual dynamic GetTotalCrowns(int a0) { return default; }
    public virtual dynamic GetTotalCrowns() { return default; }
    public virtual dynamic GetTotalStars(int a0) { return default; }
    public virtual dynamic GetTotalStars() { return default; }
    public virtual TrackDef GetTrackByShowId(int a0) { return default; }
    public virtual TrackDef GetTrackByTrackId(int a0) { return default; }
    public virtual int GetTrackCount() { return default; }
    public virtual int GetTrackCrowns(int a0) { return default; }
    public virtual int GetTrackStars(int a0) { return default; }
    public virtual int GetTrackStarsByShowId(int a0) { return default; }
    public virtual int GetTrackStarsByShowID(int a0) { return default; }
    public bool IsSelectedLevelRandom;
    public virtual bool IsTrackLocked(TrackDef a0) { return default; }
    public string LastPlayedSceneConfig;
    public bool m_bShowRateFlag;
    public virtual void SetRandomLevel() { }
    public virtual void SetSelectSceneConfig(string a0) { }
}
