/*
 * Shows incoming friend applications on top of the shared friend scroll, adding a close button, an
 * ignore-all action and a toggle stored in user config under SocialUtils.Key_Accept_Application.
 * Changing the toggle writes the config, reports the state to the social player and recolors its
 * label.
 */
using UnityEngine;
using UnityEngine.UI;
using CyvaVik;
using ZalreTra;
using I2.Loc;

public class FriendScrollApplication : FriendScrollBase
{
    public Button closeButton;
    public Button ignoreApplicationButton;
    public Toggle notAcceptApplicationToggle;
    public Text notAcceptApplicationText;
    public GameObject noApplicationNotice;
    public string selectColor = "#354756FF";
    public string noSeletColor = "#92B1CAFF";

    protected override void Awake()
    {
        base.Awake();
        closeButton.onClick.AddListener(OnClose);
        ignoreApplicationButton.onClick.AddListener(OnIgnoreApplication);
        notAcceptApplicationToggle.onValueChanged.AddListener(OnAcceptApplication);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        closeButton.onClick.RemoveListener(OnClose);
        ignoreApplicationButton.onClick.RemoveListener(OnIgnoreApplication);
        notAcceptApplicationToggle.onValueChanged.RemoveListener(OnAcceptApplication);
    }

    public override void InitFriendScroll(bool forceToTop = true)
    {
        base.InitFriendScroll(forceToTop);
        // Defaults to false; when the config has no entry yet, false is written so later reads
        // find a value.
        var accept = false; 
        if (Singleton<NetCacheDataManager>.Instance.IsUserConfigContainsKey(SocialUtils.Key_Accept_Application))
        {
            accept = (bool)Singleton<NetCacheDataManager>.Instance.GetUserConfigData(SocialUtils.Key_Accept_Application);
        }
        else
        {
            Singleton<NetCacheDataManager>.Instance.SetUserConfigData(SocialUtils.Key_Accept_Application, false);
        }
        // Assigning isOn can raise onValueChanged when the value changes, which runs
        // OnAcceptApplication and writes the same value back.
        notAcceptApplicationToggle.isOn = accept;
        // The label color follows the toggle: selectColor when on, noSeletColor when off.
        notAcceptApplicationText.text = string.Format("<color={0}>{1}</color>", accept ? selectColor : noSeletColor, ScriptLocalization.Get("NON_ACCEPTANCE"));
        // The empty notice shows only when the list has no entries.
        noApplicationNotice.SetActive(_friends.Count > 0 ? false : true);
    }

    private void OnClose()
    {
        SubMenuStateController.Instance.CloseSubMenu(SubMenuState.FRIEND_APPLICATION);
    }

    private void OnIgnoreApplication()
    {
        Backend.Instance.Social_IgnoreInvite(OnIgnoreInviteCallBack);
    }

    private void OnIgnoreInviteCallBack(Backend.JsonResponse jsonResponse)
    {
        // Only on success are the cached Invite friends, the local list and the scroll cleared,
        // leaving an empty list at the top.
        if (jsonResponse.success)
        {
            Singleton<SocialFriend>.Instance.ClearSocialFriends(FriendType.Invite);
            _friends.Clear();
            ClearScrollData();
            SetFirstItem(0);
        }
    }

    private void OnAcceptApplication(bool isAccept)
    {
        Singleton<NetCacheDataManager>.Instance.SetUserConfigData(SocialUtils.Key_Accept_Application, isAccept);
        notAcceptApplicationText.text = string.Format("<color={0}>{1}</color>", isAccept ? selectColor :noSeletColor, ScriptLocalization.Get("NON_ACCEPTANCE"));
        // The toggle state is sent as 1 for on and 0 for off.
        Singleton<ZalreTra.SocialPlayer>.Instance.RcvFriendsState(isAccept ? 1 : 0);
    }
}
