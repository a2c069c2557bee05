// Multiplayer results panel of the race HUD: at the finish it shows the standings.
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ResultsMulti : MonoBehaviour
{
    public GameObject finishBanner;
    public Text standings;

    /// <summary>
    /// Plays the finish: banner on, and the racers in finishing order (unfinished ones last).
    /// </summary>
    public void AnimationFinish()
    {
        gameObject.SetActive(true);
        finishBanner.SetActive(true);
        standings.text = Standings();
    }

    // While shown, the standings follow the racers who finish after the player.
    void Update()
    {
        standings.text = Standings();
    }

    /// <summary>The racers in finishing order (unfinished ones last), a line each: place, name, time.</summary>
    public static string Standings()
    {
        List<ResultsHelper.Item> results = new List<ResultsHelper.Item>(ResultsHelper.Instance.Results);
        results.Sort();
        StringBuilder text = new StringBuilder();
        for (int i = 0; i < results.Count; i++)
        {
            string time = results[i].TotalTime > 0 ? Utils.HumanTime(results[i].TotalTime, true, false) : "--";
            text.Append(i + 1).Append(". ").Append(results[i].Username).Append("  ").Append(time).Append('\n');
        }
        return text.ToString();
    }
}
