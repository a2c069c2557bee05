/*
 * Fills a league header panel from one LeagueDef: the league's sprites, its localized name, its
 * trophy range, the progress toward the next league, its description and either a progress block
 * or a season-end countdown. The league is set either by UpdateLeague(LeagueDef), which stores it
 * and refreshes at once, or, when manualUpdate is false, by OnEnable reading the league manager's
 * current league before refreshing. Most UI references are null-checked and skipped; progressRoot
 * and timerRoot are used whenever seasonTimer is assigned.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

public class LeagueHeaderController : MonoBehaviour
{
    public Image leagueBG;
    public Image leagueGFX;
    public Image leagueIcon;
    public TextMeshProUGUI leagueName;
    public TextMeshProUGUI trophyRange;
    public TextMeshProUGUI nextLeagueProgress;
    public TextMeshProUGUI seasonTimer;
    public Text newText;
    public Image newImage;
    public Image nextLeagueProgressBar;
    private LeagueDef league;
    public bool manualUpdate;
    public bool showTimer;

    public GameObject progressRoot;
    public GameObject timerRoot;


    // Use this for initialization
    void Start()
    {
    }

    void OnEnable()
    {
        // With manualUpdate set, the league is left for a caller to supply through
        // UpdateLeague(LeagueDef); otherwise the player's current league is fetched here.
        if (!manualUpdate)
            UpdateLeague();
        
        // league stays null until an UpdateLeague overload has run, and UpdateInfo dereferences
        // it, so the refresh waits until a league exists.
        if (league != null)
            UpdateInfo();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void UpdateLeague(LeagueDef newLeague)
    {
        league = newLeague;
        UpdateInfo();
    }

    /// <summary>
    /// Only stores the current league; OnEnable refreshes right after calling it.
    /// </summary>
    public void UpdateLeague()
    {
        league = LeagueManager.Instance.GetCurrentLeague();
    }
    
    void UpdateInfo()
    {
        Profile profile = Profile.GetProfile();

        if (leagueBG != null)
            leagueBG.sprite = league.leagueBG;
        if (leagueGFX != null)
            leagueGFX.sprite = league.leagueGFX;
        if (leagueIcon != null)
            leagueIcon.sprite = league.leagueIcon;
        if (leagueName != null)
           leagueName.text = ScriptLocalization.Get(league.leagueID).ToUpper();


        LeagueDef nextLeague = LeagueManager.Instance.GetNextLeague();

        int currentRank = profile.root.GetInt("rank", 0);

        // Takes the index found for this league's own threshold and steps one past it, clamped to
        // the last league, so the top league pairs with itself. Example: with three leagues, a
        // lookup of 1 gives index 2, and a lookup of 2 gives 3, clamped back to 2.
        int max_required_trophies = LeagueManager.Instance.GetLeagueID(league.requiredTrophies) + 1;
        max_required_trophies = Mathf.Clamp(max_required_trophies, 0, LeagueManager.Instance.leagues.Count - 1);
        LeagueDef maxLeague = LeagueManager.Instance.leagues[max_required_trophies];
        if (trophyRange != null)
        {
            if (maxLeague != league)
            {
                // Example: a league at 400 whose successor starts at 800 shows "400 - 799"; the
                // top league shows "N+".
                trophyRange.text = league.requiredTrophies.ToString() + " - " + (maxLeague.requiredTrophies - 1).ToString();
            }
            else
            {
                trophyRange.text = league.requiredTrophies.ToString() + "+";
            }
        }


        // Fraction of the way from this league's threshold to the threshold of GetNextLeague(),
        // floored at 0 but not capped at 1. Example: rank 600, league at 400, next at 800 gives
        // 200 / 400 = 0.5, shown as "50%".
        float percent = Mathf.Max((currentRank - league.requiredTrophies) / (float)(nextLeague.requiredTrophies - league.requiredTrophies), 0);

        bool maxLeagueReached = false;

        if (nextLeagueProgress != null)
        {
            // At or past the next threshold the label is pinned to 100%, while the bar below still
            // receives the uncapped fraction.
            if (currentRank >= nextLeague.requiredTrophies)
            {
                nextLeagueProgress.text = "100%";
                maxLeagueReached = true;
            }
            else
            {
                nextLeagueProgress.text = ((int)(percent * 100)).ToString() + "%";
            }
        }

        if (nextLeagueProgressBar != null)
        {
            nextLeagueProgressBar.fillAmount = percent;
        }

        if (newText != null)
        {
            string description = string.Format("{0}_DESCR", league.leagueID);
            // Localized text holds literal backslash-n pairs, which are turned into real line
            // breaks here.
            newText.text = ScriptLocalization.Get(description).Replace("\\n", "\n");
        }

        if (newImage != null)
        {
            newImage.sprite = league.newSprite;
        }

        if(seasonTimer != null)
        {
            int seasonNextStartTime = CloudPlayerPrefs.SharedInstance.GetInt("nextSeasonTimestamp", 0);
            int remainingSeconds = seasonNextStartTime - Backend.Instance.ServerTimeStamp;
            // The stored timestamp and the server time are treated as seconds; a missing timestamp
            // reads as 0, which gives a negative span.
            TimeSpan timespan = new TimeSpan(0, 0, remainingSeconds);
            int days2End = timespan.Days;
            
            // The countdown replaces the progress block when rank is at least 5000 or the season
            // ends within 0 to 29 whole days. Example: 2 days 5 hours left gives Days = 2, so
            // SEASON_ENDS is formatted with 2.
            bool showSeasonTimer = currentRank >= 5000 || (days2End < 30 && days2End >= 0);

            progressRoot.SetActive(!showSeasonTimer);
            timerRoot.SetActive(showSeasonTimer);
            if (showSeasonTimer)
            {
                seasonTimer.text = string.Format(ScriptLocalization.Get("SEASON_ENDS"), days2End);
            }

        }
    }

}
