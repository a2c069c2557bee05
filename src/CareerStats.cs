/*
 * Shows collected versus total stars and crowns as rich-text counts, either overall or for one
 * stage picked through setIndex, and rebuilds them whenever the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CareerStats : MonoBehaviour {
    public TextMeshProUGUI text, crownText, progressText;

    /// <summary>
    /// Negative means the overall totals; zero or more selects one stage.
    /// </summary>
    private int index = -1;

    void OnEnable() { 
        int stars = index>=0? LevelManager.Instance.GetCollectedStars(index): LevelManager.Instance.GetCollectedStars();
        int totalStars = index >= 0 ? LevelManager.Instance.GetTotalStars(index) : LevelManager.Instance.GetTotalStars();

        int crowns = index >= 0 ? LevelManager.Instance.GetCollectedCrowns(index) : LevelManager.Instance.GetCollectedCrowns();
        int totalCrowns = index >= 0 ? LevelManager.Instance.GetTotalCrowns(index) : LevelManager.Instance.GetTotalCrowns();

        text.text = "<color=yellow>" + stars + "</color><size=24>/"+totalStars +"</size>";
        crownText.text = "<color=yellow>" + crowns + "</color><size=24>/"+totalCrowns +"</size>";

        if (progressText != null)
        {
            // Keys are one-based, so index 0 reads "CAREER_STAGE1" and the default -1 reads
            // "CAREER_STAGE0".
            progressText.text = I2.Loc.ScriptLocalization.Get("CAREER_STAGE" + (index + 1));
        }
    }

    public void setIndex(int index)
    {
        this.index = index;
        // Redraws at once, since Unity calls OnEnable only on enabling.
        OnEnable();
    }


}
