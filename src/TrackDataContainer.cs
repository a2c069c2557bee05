/*
 * ScriptableObject asset holding the TrackData list that TrackProperties indexes into.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackDataContainer : ScriptableObject
{
	public List<TrackData> trackData = new List<TrackData>();
}
