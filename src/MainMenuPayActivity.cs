/*
 * Controls the pay activity entry button. It is shown when an activity of that type exists, the
 * player level reaches the cloud-configured opening level (default 3) and the status is NotReceive
 * or CanReceive, each with its own localized label. A view event is uploaded once per AddListener,
 * and a click uploads a click event before opening the pay submenu.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuPayActivity : MonoBehaviour
{
    public Button payActivityButton;
    public Text payActivityText;
    private PayActivity _payActivityInfo;
    private bool _isFirstShow = true;

    public void AddListener()
    {
        _isFirstShow = true;
        payActivityButton.onClick.AddListener(OnClickPayActivity);
    }

    public void RemoveListener()
    {
        payActivityButton.onClick.RemoveListener(OnClickPayActivity);
    }



    public bool OnShowPayButton(int playerLevel)
    {
        bool isShow = false;
        _payActivityInfo = ActivityManager.Instance.GetActivityInfoByType<PayActivity>(ActivityType.Pay);
        if (_payActivityInfo != null &&
            playerLevel >= CloudPlayerPrefs.SharedInstance.GetInt(ActivityUtils.Key_ActivityOpeningLevel_Pay,3))
        {
            // Not yet received and ready to claim get different labels; Finished and other
            // statuses hide the button.
            if (_payActivityInfo.status == ActivityStatus.NotReceive)
            {
                isShow = true;
                payActivityText.text = I2.Loc.ScriptLocalization.Get("PURCHASE_BONUS_TITLE");
            }
            else if (_payActivityInfo.status == ActivityStatus.CanReceive)
            {
                isShow = true;
                payActivityText.text = I2.Loc.ScriptLocalization.Get("PURCHASE_BONUS_BUTTON3");
            }
            else if (_payActivityInfo.status == ActivityStatus.Finished)
            {
                isShow = false;
            }
            if (isShow && _isFirstShow)
            {
                InfocManager.Instance.InfocUpLoad(InfocType.PayActivity,InfocActivity.GetEntranceInfocDatas(_payActivityInfo.id, (int)ActivityType.Pay,(int) InfocClickType.View));
                _isFirstShow = false;
            }
        }
        return isShow;
    }

    
    /// <summary>
    /// Reads the activity cached by the last OnShowPayButton call; MainMenuController only shows
    /// the button after that call returns true.
    /// </summary>
    public void OnClickPayActivity()
    {
        InfocManager.Instance.InfocUpLoad(InfocType.PayActivity, InfocActivity.GetEntranceInfocDatas(_payActivityInfo.id, (int)ActivityType.Pay,(int) InfocClickType.Click));
        SubMenuStateController.Instance.OpenSubMenu(SubMenuState.PAY_ACTIVITY);
    }
}
