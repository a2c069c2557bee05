/*
 * Serializable row of the matching-time table; its attribute names the JSON source and the asset
 * that MatchingTimeDataList is built from.
 */
using UnityEngine;
using System;


[DataFromJson(typeof(MatchingTimeDataList), jsonPath = "Assets/DataTables/Json/MatchingTimeData.json", assetPath = "Assets/DataTables/Asset/MatchingTimeDataList.asset")]
[Serializable]
public class MatchingTimeData
{

    public int id;
    public int matchMin;
    public int matchMax;
    public int timeMin;
    public int timeMax;
}
