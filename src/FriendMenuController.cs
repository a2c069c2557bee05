/*
 * Runs the friend menu's three tabs (friends, together, search) plus a shared search box. Each tab
 * handler stores the chosen tab in _currentButtonType, toggles the tab markers and the visible
 * scroll list, and clears the input. OnEnable replays the stored tab and OnBackButton resets it to
 * friends. The search button sends the text to the local friends list or, when the network is up,
 * to the global search list, and emptying the input cancels any search.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalreTra;
using I2.Loc;

public class FriendMenuController : BaseMenuController
{
    public Button friendTabButton;
    public GameObject friendTabSelection;
    public Button togetherTabButton;
    public GameObject togetherTabSelection;
    public Button searchTabButton;
    public GameObject searchTabSelection;

    public GameObject searchObject;
    public InputField searchInput;
    public Button searchCancleButton;
    public Button searchButton;
    public Text searchButtonText;
    public FriendScrollFriends friendScrollFriends;
    public FriendScrollSearch friendScrollSearch;
    public GameObject searchTips;

    /// <summary>
    /// Starts on Friends; OnEnable reopens whichever tab is stored here, and OnBackButton resets
    /// it.
    /// </summary>
    private FriendButtonType _currentButtonType = FriendButtonType.Friends;

    private void Awake()
    {
        friendTabButton.onClick.AddListener(OnFriendTabButton);
        togetherTabButton.onClick.AddListener(OnTogetherTabButton);
        searchTabButton.onClick.AddListener(OnSearchTabButton);
        searchCancleButton.onClick.AddListener(OnCancleSearchButton);
        searchButton.onClick.AddListener(OnSearchButton);
        searchInput.onValueChanged.AddListener(OnSearchValueChange);
    }

    private void OnDestroy()
    {
        friendTabButton.onClick.RemoveListener(OnFriendTabButton);
        togetherTabButton.onClick.RemoveListener(OnTogetherTabButton);
        searchTabButton.onClick.RemoveListener(OnSearchTabButton);
        searchCancleButton.onClick.RemoveListener(OnCancleSearchButton);
        searchButton.onClick.RemoveListener(OnSearchButton);
        searchInput.onValueChanged.RemoveListener(OnSearchValueChange);
    }

    private void OnEnable()
    {
        // The cancel button starts hidden and appears only once the input has text.
        searchCancleButton.gameObject.SetActive(false);
        // Only Friends and Search have cases; with Tegother stored no tab handler runs, so the
        // views keep whatever state they were left in.
        switch (_currentButtonType)
        {
            case FriendButtonType.Friends:
                OnFriendTabButton();
                break;
            case FriendButtonType.Search:
                OnSearchTabButton();
                break;
        }
    }

    private void OnFriendTabButton()
    {
        Singleton<SocialEvents>.Instance.AddSocialEvent(SocialEventType.Friends);
        if (_currentButtonType != FriendButtonType.Friends)
        {
            _currentButtonType = FriendButtonType.Friends;
        }
        friendTabSelection.SetActive(true);
        togetherTabSelection.SetActive(false);
        searchTabSelection.SetActive(false);
        // Clearing the input discards any earlier search text when switching tabs.
        searchInput.text = string.Empty;
        searchTips.SetActive(false);
        // The together tab hides the search box, so the friends and search tabs turn it back on.
        if(!searchObject.activeSelf)
            searchObject.SetActive(true);
        // The button label names a local search here and a global one on the search tab.
        searchButtonText.text = ScriptLocalization.Get("SEARCH_LOCAL");
        friendScrollFriends.gameObject.SetActive(true);
        friendScrollSearch.gameObject.SetActive(false);
    }

    private void OnTogetherTabButton()
    {
        if (_currentButtonType != FriendButtonType.Tegother)
        {
            _currentButtonType = FriendButtonType.Tegother;
        }
        friendTabSelection.SetActive(false);
        togetherTabSelection.SetActive(true);
        searchTabSelection.SetActive(false);
        searchInput.text = string.Empty;
        searchTips.SetActive(false);
        searchObject.SetActive(false);
        friendScrollFriends.gameObject.SetActive(false);
        friendScrollSearch.gameObject.SetActive(false);
    }

    private void OnSearchTabButton()
    {
        Singleton<SocialEvents>.Instance.AddSocialEvent(SocialEventType.Recommended);
        if (_currentButtonType != FriendButtonType.Search)
        {
            _currentButtonType = FriendButtonType.Search;
        }
        friendTabSelection.SetActive(false);
        togetherTabSelection.SetActive(false);
        searchTabSelection.SetActive(true);
        searchInput.text = string.Empty;
        searchTips.SetActive(false);
        if (!searchObject.activeSelf)
            searchObject.SetActive(true);
        searchButtonText.text = ScriptLocalization.Get("SEARCH_GLOBAL");
        friendScrollFriends.gameObject.SetActive(false);
        friendScrollSearch.gameObject.SetActive(true);
    }

    private void OnSearchValueChange(string text)
    {
        // Emptying the input hides the cancel button and restores the full list for the current
        // tab through OnCancleSearchButton.
        if (string.IsNullOrEmpty(text))
        {
            searchCancleButton.gameObject.SetActive(false);
            OnCancleSearchButton();
        }
        else
        {
            searchCancleButton.gameObject.SetActive(true);
        }
    }
    private void OnSearchButton()
    {
        // Empty input shows a red toast instead of searching.
        if (searchInput.text.Length > 0)
        {
            if (_currentButtonType == FriendButtonType.Friends)
            {
                // The friends tab filters the friends already loaded, so no network check is made.
                friendScrollFriends.SearchFriend(searchInput.text);
            }
            else if (_currentButtonType == FriendButtonType.Search)
            {
                // The global search needs a network; without one an error popup is shown and
                // nothing is searched.
                if (U2NetStatus.IsNetAvailable)
                {
                    friendScrollSearch.SearchFriend(searchInput.text);
                }
                else
                {
                    //没有可用网络撒
                    PopupController.Instance.ShowPlainText(ScriptLocalization.Get("ERROR"), ScriptLocalization.Get("INTENET_REQUIRED"));
                }
            }
            else if (_currentButtonType == FriendButtonType.Tegother)
            {

            }
        }
        else
        {
            SubMenuStateController.Instance.OpenSubMenu(SubMenuState.TOAST, null, ToastColor.Red, ScriptLocalization.Get("DEFAUT_WORD"));
        }
    }

    private void OnCancleSearchButton()
    {
        // Clears the input and tells the visible list to drop its search results and show its full
        // list again.
        searchInput.text = string.Empty;
        if(_currentButtonType == FriendButtonType.Friends)
        {
            friendScrollFriends.CancleSearchFriend();
        }
        else if (_currentButtonType == FriendButtonType.Search)
        {
            friendScrollSearch.CancleSearchFriend();
        }
        else if (_currentButtonType == FriendButtonType.Tegother)
        {

        }
    }

    public override void OnBackButton()
    {
        base.OnBackButton();
        // Resetting after the base back handling makes the next OnEnable open the friends tab.
        _currentButtonType = FriendButtonType.Friends;
    }
}
