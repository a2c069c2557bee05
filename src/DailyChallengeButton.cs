/*
 * Drives the daily challenge button: it is clickable only after the challenge fetch completes, it
 * shows either the normal or the completed visuals, and it refreshes its countdown label every
 * frame. The fetch event is subscribed from Awake to OnDestroy, so completion is caught even while
 * the button is hidden. OnEnable refreshes the state when the button reappears.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengeButton : MonoBehaviour
{
    public TextMeshProUGUI NextChallengeText;
    public GameObject normalRoot;
    public GameObject completeRoot;

    void Awake()
    {
        DailyChallengeHelper.OnFetchCompleted += DailyChallengeFetchCompleted;
    }

    void OnDestroy()
    {
        DailyChallengeHelper.OnFetchCompleted -= DailyChallengeFetchCompleted;
    }

    void Start()
    {
    }

    void DailyChallengeFetchCompleted()
    {
        UpdateDailyChallenge();
    }

    void OnEnable()
    {   
        UpdateDailyChallenge();
    }

    void Update()
    {
        // Before the fetch completes, the time shown is zero. The label prefix switches to the
        // next-challenge wording once the challenge is completed.
        if (DailyChallengeHelper.Instance.FetchCompleted)
        {
            int timeLeft = DailyChallengeHelper.Instance.SecondsLeft;
            string leftPrefix = DailyChallengeHelper.Instance.HasCompleted ? "NEXT_CHALLENGE_IN" : "TIME_LEFT";
            NextChallengeText.text = I2.Loc.ScriptLocalization.Get(leftPrefix) + ":\n" + Utils.HumanTime(timeLeft, false, true);
        }
        else
        {
            int timeLeft = 0;
            string leftPrefix = DailyChallengeHelper.Instance.HasCompleted ? "NEXT_CHALLENGE_IN" : "TIME_LEFT";
            NextChallengeText.text = I2.Loc.ScriptLocalization.Get(leftPrefix) + ":\n" + Utils.HumanTime(timeLeft, false, true);
        }
    }

    void UpdateDailyChallenge()
    {
        GetComponent<Button>().interactable = DailyChallengeHelper.Instance.FetchCompleted;

        bool completed = DailyChallengeHelper.Instance.HasCompleted;
        completeRoot.SetActive(completed);
        normalRoot.SetActive(!completed);
    }
}
