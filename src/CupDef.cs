// A cup: a named group of tracks raced in order.
using System.Collections.Generic;
using UnityEngine;

public class CupDef : ScriptableObject
{
    public string cupName;
    public string description;
    public List<TrackDef> tracks = new List<TrackDef>();
}
