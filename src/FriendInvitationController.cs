/************************************************
 * 类  名：FriendInvitationController.cs
 * 描  述：好友邀请界面
 ***********************************************/
using UnityEngine;
using UnityEngine.UI;
using ZalreTra;
using DG.Tweening;
using CyvaVik;
using System.Net.NetworkInformation;
using I2.Loc;
using System.Timers;



/// <summary>
/// Slide-out invite panel: a DOTween animation opens and closes it, the open and close buttons swap
/// when each run finishes, and three tabs switch between the friend, team and recent-player
/// invitation lists.
/// </summary>
public class FriendInvitationController : MonoBehaviour
{
    //1、好友邀请动画
    public DOTweenAnimation friendTweenAnimation;
    public Button friendOpen;
    public Button friendClose;
    //2、好友列表单选按钮
    public Button friendTabButton;
    public GameObject friendTabSelection;
    public Button teamTabButton;
    public GameObject teamTabSelection;
    public Button latelyTabButton;
    public GameObject latelyTabSelection;
    //3、朋友列表
    public FriendScrollInvitiation friendScrollInvitation;  
    public FriendScrollInvitiation teamScrollInvitation;
    public FriendScrollInvitiation latelyScrollInvitation;

    /// <summary>
    /// Records the selected tab; each tab handler sets it.
    /// </summary>
    private FriendInvitationType _currentInvitationType;

    /// <summary>
    /// Every listener added here is removed in OnDestroy.
    /// </summary>
    private void Awake()
    {
        friendOpen.onClick.AddListener(OnOpenFriendMenu);
        friendClose.onClick.AddListener(OnCloseFriendMenu);
        friendTweenAnimation.onStepComplete.AddListener(OnStepCompleteFriendMenu);

        friendTabButton.onClick.AddListener(OnFriendTabButton);
        teamTabButton.onClick.AddListener(OnTeamTabButton);
        latelyTabButton.onClick.AddListener(OnLatelyTabButton);
    }

    private void OnDestroy()
    {
        friendOpen.onClick.RemoveListener(OnOpenFriendMenu);
        friendClose.onClick.RemoveListener(OnCloseFriendMenu);
        friendTweenAnimation.onStepComplete.RemoveListener(OnStepCompleteFriendMenu);
        friendTabButton.onClick.RemoveListener(OnFriendTabButton);
        teamTabButton.onClick.RemoveListener(OnTeamTabButton);
        latelyTabButton.onClick.RemoveListener(OnLatelyTabButton);
    }

    private void OnEnable()
    {
        // Rewinding puts the panel back at its start each time the object is enabled, matching the
        // open button shown and the close button hidden.
        friendTweenAnimation.DORewind();
        friendOpen.gameObject.SetActive(true);
        friendClose.gameObject.SetActive(false);
    }
    //邀请界面打开
    private void OnOpenFriendMenu()
    {
        // Selecting the friends tab first means the panel always opens on that list.
        OnFriendTabButton();
        friendTweenAnimation.DOPlayForward();
    }
    //邀请界面关闭
    private void OnCloseFriendMenu()
    {
        // Playing backwards closes the panel; the button swap happens in OnStepCompleteFriendMenu
        // when the run ends.
        friendTweenAnimation.DOPlayBackwards();
    }

    private void OnStepCompleteFriendMenu()
    {
        // Each finished run, forward or backward, flips both buttons, so only close shows after
        // opening and only open shows after closing; this depends on the two starting opposite, as
        // OnEnable ensures.
        friendOpen.gameObject.SetActive(!friendOpen.gameObject.activeInHierarchy);
        friendClose.gameObject.SetActive(!friendClose.gameObject.activeInHierarchy);
    }
    //好友邀请界面
    private void OnFriendTabButton()
    {
        // Records a friends social event each time the tab is chosen, even if it was already
        // selected.
        Singleton<SocialEvents>.Instance.AddSocialEvent(SocialEventType.Friends);
        if (_currentInvitationType != FriendInvitationType.Friends)
        {
            _currentInvitationType = FriendInvitationType.Friends;
        }
        // Each tab handler shows exactly one selection marker and one scroll list and hides the
        // other two.
        friendTabSelection.SetActive(true);
        teamTabSelection.SetActive(false);
        latelyTabSelection.SetActive(false);
        friendScrollInvitation.gameObject.SetActive(true);
        teamScrollInvitation.gameObject.SetActive(false);
        latelyScrollInvitation.gameObject.SetActive(false);
    }
    //队伍邀请界面
    private void OnTeamTabButton()
    {
        Singleton<SocialEvents>.Instance.AddSocialEvent(SocialEventType.Team);
        if (_currentInvitationType != FriendInvitationType.Team)
        {
            _currentInvitationType = FriendInvitationType.Team;
        }
        friendTabSelection.SetActive(false);
        teamTabSelection.SetActive(true);
        latelyTabSelection.SetActive(false);
        friendScrollInvitation.gameObject.SetActive(false);
        teamScrollInvitation.gameObject.SetActive(true);
        latelyScrollInvitation.gameObject.SetActive(false);
    }
    //最近玩家
    private void OnLatelyTabButton()
    {
        // The lately tab asks the social cache for recently played players instead of recording a
        // social event.
        Singleton<SocialCacheManager>.Instance.GetLatelyPlayedPlayerDatas();
        if (_currentInvitationType != FriendInvitationType.Lately)
        {
            _currentInvitationType = FriendInvitationType.Lately;
        }
        friendTabSelection.SetActive(false);
        teamTabSelection.SetActive(false);
        latelyTabSelection.SetActive(true);
        friendScrollInvitation.gameObject.SetActive(false);
        teamScrollInvitation.gameObject.SetActive(false);
        latelyScrollInvitation.gameObject.SetActive(true);
    }
}
