/*
 * Animates the trophy change after a match on enable: it shows the league the player was in before
 * and the league after it, then rolls the trophy count, change label, percentage and bar width
 * from the previous rank to the current rank. Both ranks come from the league manager. The
 * animation runs through the ActionHandler on the same GameObject: Delay(1), then RollNumber,
 * whose callback treats its argument as 0 to 1000 and normalises it, with sine-out easing, and
 * finally the change label is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using VallaNex;

public class LeagueProgressController : MonoBehaviour
{
    public Image currentLeagueBG;
    public Image currentLeagueIcon;
    public Image currentLeagueCompletedGFX;
    public Image currentLeagueCompletedIcon;
    public TextMeshProUGUI currentLeagueTrophies;

    public Image nextLeagueBG;
    public Image nextLeagueIcon;
    public TextMeshProUGUI nextLeagueTrophies;

    public Image progressBar;
    public TextMeshProUGUI leaguePercentage;
    public TextMeshProUGUI currentTrophies;
    public TextMeshProUGUI trophyChange;

    ActionHandler actionHandler;

    /// <summary>
    /// Current rank minus the previous rank; positive means trophies were gained.
    /// </summary>
    public static int DeltaRank
    {
        get
        {
            int rankBefore = LeagueManager.Instance.GetPreviousRank();
            int rankAfter = LeagueManager.Instance.GetCurrentRank();
            int deltaRank = rankAfter - rankBefore;
            return deltaRank;
        }
    }

    void OnEnable()
    {
        actionHandler = GetComponent<ActionHandler>();

        // Re-shown on every enable because the animation chain ends by disabling it.
        trophyChange.gameObject.SetActive(true);
        
        int rankBefore = LeagueManager.Instance.GetPreviousRank();
        int rankAfter = LeagueManager.Instance.GetCurrentRank();
        int rankChange = rankAfter - rankBefore;

        // Both leagues are chosen from the rank before the match, so a promotion still animates
        // within the old league's bar, which clamps at full.
        LeagueDef currentLeague = LeagueManager.Instance.GetLeague(rankBefore);

        currentLeagueBG.sprite = currentLeague.leagueGFX;
        currentLeagueIcon.sprite = currentLeague.leagueIcon;
        currentLeagueTrophies.text = currentLeague.requiredTrophies.ToString();

        currentLeagueCompletedGFX.sprite = currentLeague.leagueGFX;
        currentLeagueCompletedIcon.sprite = currentLeague.leagueIcon;
        

        // Next league by index, clamped so the top league pairs with itself.
        int leagueIndex = Mathf.Clamp(LeagueManager.Instance.GetLeagueID(rankBefore) + 1, 0, LeagueManager.Instance.leagues.Count - 1);
        LeagueDef nextLeague = LeagueManager.Instance.leagues[leagueIndex];

        nextLeagueBG.sprite = nextLeague.leagueGFX;
        nextLeagueIcon.sprite = nextLeague.leagueIcon;
        nextLeagueTrophies.text = nextLeague.requiredTrophies.ToString();


        float leagueTrophyRange = (nextLeague.requiredTrophies - currentLeague.requiredTrophies);

        // The top league pairs with itself and gives a range of 0; using 1 avoids dividing by
        // zero, and after clamping any rank above that league's threshold reads as full.
        if (leagueTrophyRange <= 0)
            leagueTrophyRange = 1;

        // Example: current league at 400, next at 800, before 500, after 620 gives start 0.25 and
        // end 0.55, so the label starts at "25%".
        float progressStart = Mathf.Clamp01((rankBefore - currentLeague.requiredTrophies) / leagueTrophyRange);
        float progressEnd = Mathf.Clamp01((rankAfter - currentLeague.requiredTrophies) / leagueTrophyRange);

        leaguePercentage.text = ((int)(progressStart * 100)) + "%";


        RectTransform rt = progressBar.GetComponent<RectTransform>();
        // The bar is sized as a fraction of its parent's width instead of through fillAmount; the
        // parent size is read once, so the animation keeps using that width.
        Vector2 size = progressBar.transform.parent.GetComponent<RectTransform>().rect.size;
        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x * progressStart);


        string prefix = "+";
        trophyChange.color = Color.green;
        // Losses get "-" in red; the magnitude uses Abs so the sign is not doubled.
        if (rankChange < 0)
        {
            prefix = "-";
            trophyChange.color = Color.red;
        };

        trophyChange.text = prefix + Mathf.Abs(rankChange);
        currentTrophies.text = rankBefore.ToString();


        actionHandler
            .Delay(1)
            .RollNumber(0, 1000, (time) =>
            {
                // norm runs from 0 to 1: trophies count up from rankBefore while the change label
                // counts down to 0. Example: +120 at norm 0.5 shows 560 trophies and "+60".
                float norm = time / 1000f;

                currentTrophies.text = (rankBefore + (int)(rankChange * norm)).ToString();
                trophyChange.text = prefix + (int)((1 - norm) * Mathf.Abs(rankChange));

                leaguePercentage.text = ((int)((progressStart + (progressEnd - progressStart) * norm) * 100)) + "%";

                float progress = Mathf.Clamp01(progressStart + (progressEnd - progressStart) * norm);

                rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x * progress);

            }, 1, Easing.EasingType.SINE_OUT)
            .Disable(trophyChange.gameObject);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
