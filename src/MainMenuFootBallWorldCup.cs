/*
 * Controls the football event entry button on the main menu. It decides visibility from the
 * activity's status and the player's level, uploads a view event the first time the button is
 * shown and a click event when pressed, and shows a countdown from the activity's time span. The
 * countdown refreshes every second once OnShowTime is called and stops on OnCancelTime; a negative
 * span sends a request for fresh activity data instead. OnShowFootBallButton must run first,
 * because the timer and the click handler read the activity it caches.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuFootBallWorldCup : MonoBehaviour
{
    public Button footBallWorldCupButton;
    public GameObject footBallWorldCupMoreThanThreeDays;
    public Text footBallWorldCupDaysText;
    public GameObject footBallWorldCupLessThanThreeDays;
    public Text footBallWorldCupHoursText;
    public Text footBallWorldCupMinutesText;
    public Text footBallWorldCupSceondsText;
    private FootBallWorldCupActivity _footBallActivity;
    /// <summary>
    /// Reset by AddListener, so the view event is uploaded once per listener registration.
    /// </summary>
    private bool _isFirstShow = true;
    
    public void AddListener()
    {
        _isFirstShow = true;
        footBallWorldCupButton.onClick.AddListener(OnClickFootBallWorldCup);
    }

    public void RemoveListener()
    {
        footBallWorldCupButton.onClick.RemoveListener(OnClickFootBallWorldCup);
    }

    public bool OnShowFootBallButton(int playerLevel)
    {
        bool isShow = false;
        _footBallActivity = ActivityManager.Instance.GetActivityInfoByType<FootBallWorldCupActivity>(ActivityType.FootBallWorldCup);
        // The opening level comes from cloud prefs and defaults to 3. Example: a level-2 player
        // with the default never sees the button.
        if (_footBallActivity != null &&
            playerLevel >= CloudPlayerPrefs.SharedInstance.GetInt(ActivityUtils.Key_ActivityOpeningLevel_FootBall, 3))
        {
            // NotReceive and CanReceive show the button; Finished and any other status leave it
            // hidden.
            if (_footBallActivity.status == ActivityStatus.NotReceive)
            {
                isShow = true;
            }
            else if (_footBallActivity.status == ActivityStatus.CanReceive)
            {
                isShow = true;
            }
            else if (_footBallActivity.status == ActivityStatus.Finished)
            {
                isShow = false;
            }

            if (isShow && _isFirstShow)
            {
                InfocManager.Instance.InfocUpLoad(InfocType.FootBallWorldCup,InfocActivity.GetEntranceInfocDatas(_footBallActivity.id,
                        (int)ActivityType.FootBallWorldCup,(int) InfocClickType.View));
                _isFirstShow = false;
            }
        }
        return isShow;
    }

    public void OnCancelTime()
    {
        // CancelInvoke matches by method name, so this string must match the method passed to
        // InvokeRepeating exactly.
        CancelInvoke("ShowFootBallActivtyTime");
    }
    public void OnShowTime()
    {
        // Called once at once so the display is right before the first repeat one second later.
        ShowFootBallActivtyTime();
        InvokeRepeating("ShowFootBallActivtyTime", 1.0f, 1.0f);
    }

    private void ShowFootBallActivtyTime()
    {
        System.TimeSpan ts = _footBallActivity.GetTimeSpan();
        
        // A negative span requests fresh data and leaves the labels as they were; the repeat keeps
        // running, so the request is sent again every second until the span changes.
        if(ts.Ticks < 0)
            ActivityManager.Instance.OnSendActivityDatasRequest(_footBallActivity.id);
        else if (ts.Days > 3)
        {
            footBallWorldCupMoreThanThreeDays.SetActive(true);
            footBallWorldCupLessThanThreeDays.SetActive(false);
            footBallWorldCupDaysText.text = string.Format(
                I2.Loc.ScriptLocalization.Get("COUNTDOWN_DAYS"), ts.Days);
        }
        else
        {
            footBallWorldCupMoreThanThreeDays.SetActive(false);
            footBallWorldCupLessThanThreeDays.SetActive(true);
            // Under four days, hours include the whole days. Example: 2 days 5:07:09 shows "53",
            // "07", "09"; 3 days 23 hours shows "95".
            footBallWorldCupHoursText.text = string.Format("{0:00}",ts.Hours + (24 *ts.Days));
            footBallWorldCupMinutesText.text = string.Format("{0:00}",ts.Minutes);
            footBallWorldCupSceondsText.text = string.Format("{0:00}",ts.Seconds);
        }
    }


    private void OnClickFootBallWorldCup()
    {
        // Uses the activity cached by the last OnShowFootBallButton call.
        InfocManager.Instance.InfocUpLoad(InfocType.FootBallWorldCup,InfocActivity.GetEntranceInfocDatas(_footBallActivity.id,
                (int)ActivityType.FootBallWorldCup,(int) InfocClickType.Click));
        SubMenuStateController.Instance.OpenSubMenu(SubMenuState.FOOTBALL_WORLDCUP);
    }
}
