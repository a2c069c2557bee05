// GENERATED SKELETON (game) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class GameManager : UnityEngine.MonoBehaviour
{
    public static TrackDef currentCupTrack;
    public static GameManagerSettings GlobalSettings { get; set; }
    public static void GrandPrix(TrackDef a0) { }
    public static GameManager Instance;
    public static bool isCloseBySelf;
    public static void Multiplayer(dynamic a0, string a1) { }
    public static void SingleRace() { }
    public static void Tutorial(string a0) { }
    public bool _bIsFirstPassCareer;
    public int _nPassCareerStar;
    public List<ArcadeCarController> Cars;
    public virtual void FinishBots() { }
    public virtual ArcadeCarController GetGhost() { return default; }
    public List<ArcadeCarController> ghostCars;
    public ArcadeCarController PlayerCar;
    public GameManagerSettings Settings { get; set; }
    public enum RaceType
    {
        CUP_TRACK,
        CUSTOMRACE,
        DAILYCHALLENGE,
        RACINGLEAGUE,
        SINGLERACE,
        TIMETRIAL
    }
}
