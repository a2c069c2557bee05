using UnityEngine;
using TMPro;

public class LeagueUpController : MonoBehaviour
{
    public TextMeshProUGUI description;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The promotion text is formatted with the localized name of the league the player is now in.
    /// </summary>
    void OnEnable()
    {
        string text = I2.Loc.ScriptLocalization.Get("LEAGUE_PROMOTION_INFO");

        string formatted = string.Format(text, I2.Loc.ScriptLocalization.Get(LeagueManager.Instance.GetCurrentLeague().leagueID));

        description.text = formatted;
    }
}
