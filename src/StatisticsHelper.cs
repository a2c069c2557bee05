/*
 * Keeps timestamped entries and reports how many arrive per second. Update trims entries older
 * than ten seconds from the front of the list. PerSecond divides the entry count by the time
 * between the oldest and newest entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StatisticsHelper
{
    public List<StatsData> messages = new List<StatsData>();


    /// <summary>
    /// удаление старых сообщений.
    /// </summary>
    private void RemoveOld(float threshold)
    {
      
        // The scan stops at the first recent entry, so trimming relies on entries being in
        // timestamp order.
        for (int i = 0; i < messages.Count; i++)
        {
            float time = Time.realtimeSinceStartup - messages[i].timestamp;
            if (time < threshold)
            {
                if (i > 0)
                {
                    messages.RemoveRange(0, i - 1);
                }
                break;
            }
        }
    }

    /// <summary>
    /// accecced/second
    /// </summary>
    public float PerSecond()
    {
        if (messages.Count < 2) return 0;
        var seconds = messages[messages.Count - 1].timestamp - messages[0].timestamp;
        
        // Example: 21 entries spanning 4 seconds give 5.25 per second.
        return messages.Count / seconds;
    }

    public void Update()
    {
        RemoveOld(10);
    }

    public class StatsData
    {
        public float timestamp;
        public object data;

        public StatsData(object data)
        {
            this.data = data;
            timestamp = Time.realtimeSinceStartup;
        }
    }
}
