/*
 * Looks up matching-time rows in the base list by id or by a cup count within a row's range, and
 * converts a parsed Hashtable into a row.
 */
using UnityEngine;
using System.Collections;


public class MatchingTimeDataList : AssetData<MatchingTimeData>
{

    public MatchingTimeData GetDataById(int id)
    {
        MatchingTimeData matchingTimeData = dataList.Find(delegate (MatchingTimeData test) { return test.id == id; });

        if (matchingTimeData != null)
            return matchingTimeData;

        Debug.LogError("can't find MatchingTime by id " + id);
        return null;
    }

    public MatchingTimeData GetDataByCup(int cup)
    {
        // Both bounds are inclusive and the first row in list order wins. With rows 0–99 and
        // 100–199, a cup count of 100 picks the second row. No match logs an error and returns
        // null.
        MatchingTimeData matchingTimeData = dataList.Find(delegate (MatchingTimeData test) { return test.matchMin <= cup && cup <= test.matchMax;});

        if (matchingTimeData != null)
            return matchingTimeData;

        Debug.LogError("can't find MatchingTime by cup " + cup);
        return null;
    }

    protected override object ConvertData(object go)
    {
        // Every field must arrive as a boxed int; unboxing any other numeric type throws
        // InvalidCastException.
        Hashtable obj = go as Hashtable;
        return new MatchingTimeData()
        {
            id = (int)obj["id"],
            matchMin = (int)obj["matchMin"],
            matchMax = (int)obj["matchMax"],
            timeMin = (int)obj["timeMin"],
            timeMax = (int)obj["timeMax"]
        };
    }


}
