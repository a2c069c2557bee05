/*
 * Shows one league row: its icon, upper-cased name, rules with escaped line breaks expanded, and
 * its entry threshold as "N+". SetInfo assigns every field without null checks.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LeagueItemController : MonoBehaviour
{
    public Image leagueIcon;
    public TextMeshProUGUI leagueName;
    public TextMeshProUGUI leagueRange;
    public TextMeshProUGUI leagueRules;

    void Start()
    {
    }

    void Update()
    {
    }

    public void SetInfo(LeagueDef league)
    {
        leagueIcon.sprite = league.leagueIcon;
        leagueName.text = league.leagueName.ToUpper();
        leagueRules.text = league.leagueRules.Replace("\\n", "\n");
        leagueRange.text = league.requiredTrophies.ToString() + "+";
    }
}
