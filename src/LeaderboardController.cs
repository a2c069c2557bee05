/*
 * Shows the time-trial leaderboard for the selected track as a recycled list. Fetched scores are
 * stored in dataList by zero-based rank. Eight pooled rows follow a spacer LayoutElement whose
 * height pushes them down to the rows in view. Changing a filter or tab calls RefreshLeaderboard,
 * which clears the data, bumps requestGeneration so older responses are dropped, and fetches ranks
 * 1 to 100. LateUpdate turns the scroll offset into a row index, shifts or rebinds the pool, and
 * requests the next or previous block of 100 ranks when data 50 rows away is missing.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardController : BaseMenuController
{

    public RectTransform itemRoot;
    public GameObject itemPrefab;
    public Transform topBar;
    public Sprite defaultPlayerIcon;
    public GameObject loadingIcon;
    public MyDropDown dropDownFilter;

    /// <summary>
    /// Compares the stored filter in lower case. "local" returns the profile's country, or an empty
    /// string if none is set, and "friends" returns "friends". Anything else returns "ALL".
    /// </summary>
    public string countryFilter
    {
        get
        {
            string result = CloudPlayerPrefs.Instance.GetString("timeTrialFilter", "GLOBAL");
            result = result.ToLower();
            if (result == "local")
            {
                return Profile.GetProfile().root.GetString("country", string.Empty);
            }
            else if (result == "friends")
            {
                return "friends";
            }
            return "ALL";
        }
    }

    /// <summary>
    /// Defaults to true. It is stored in device PlayerPrefs, while the country filter lives in
    /// cloud prefs.
    /// </summary>
    public bool onlyMyCar
    {
        get
        {
            return PlayerPrefs.GetInt("myCarOnlyLeaderboards", 1) > 0;
        }
        set
        {
            PlayerPrefs.SetInt("myCarOnlyLeaderboards", value ? 1 : 0);
        }
    }

    /// <summary>
    /// The 1-based block of ranks currently requested. Paging moves startRank by 100.
    /// </summary>
    int startRank = 1;
    int rankCount = 100;

    LayoutElement layoutElement;

    /// <summary>
    /// currentIndex is the top row in view. currentStart is the data index shown by the first
    /// pooled row.
    /// </summary>
    int currentIndex;
    /// <summary>
    /// While true, no further page is requested. It is set before each request and cleared only
    /// when a full page arrives.
    /// </summary>
    bool maxReached = true;
    /// <summary>
    /// Makes only the first response after a refresh redraw the pool. Paged responses just add
    /// data.
    /// </summary>
    private bool updateOnRequest;
    int requestGeneration;
    int currentStart;

    int itemCount = 8;
    float itemHeight = 74f;

    Dictionary<int, LeaderboardItem.Data> dataList = new Dictionary<int, LeaderboardItem.Data>();
    List<LeaderboardItem> itemList = new List<LeaderboardItem>();

    #region Mono
    /// <summary>
    /// Rows must exist before SelectTab, because its refresh hides and later fills them.
    /// </summary>
    void Awake()
    {
        CreateItems(itemCount);

        var filter = CloudPlayerPrefs.Instance.GetString("timeTrialFilter", "GLOBAL");
        dropDownFilter.CreateItems(new string[] {
            "GLOBAL",
            "LOCAL",
            "FRIENDS"}, filter);
        dropDownFilter.onValueChanged += OnFilter;

        if (onlyMyCar)
        {
            SelectTab(0);
        }
        else
        {
            SelectTab(1);
        }
    }

    /// <summary>
    /// GetScores reads the selected scene config, so it must be restored or cleared before the
    /// fetch.
    /// </summary>
    void OnEnable()
    {
        // if current level selected is Career/Time Trial and random track was selected before
        if (LevelManager.Instance.IsSelectedLevelRandom && LevelManager.Instance.LastPlayedSceneConfig != null)
        {
            LevelManager.Instance.SetSelectSceneConfig(LevelManager.Instance.LastPlayedSceneConfig);
        }
        else
            LevelManager.Instance.ClearRandom();

        RefreshLeaderboard(1, 100);
    }

    /// <summary>
    /// Friend scores ignore the country, start and count. The global fetch filters by the selected
    /// car's prefab name in my-car mode, and otherwise passes the literal "0".
    /// </summary>
    void GetScores(bool friends, Action<List<Highscore>> callback)
    {
        string levelname = LevelManager.Instance.GetSelectSceneConfig().sceneName;
        if (friends)
        {
            HighscoreHelper.FetchFriendScores(levelname, callback, false);
        }
        else
        {
            HighscoreHelper.FetchHighscores(
                fileName: levelname,
                countryCode: countryFilter,
                start: startRank,
                count: rankCount,
                filter: onlyMyCar ? CarManager.Instance.GetSelectedCar().prefabName : "0" ,
                callback: callback);
        }
    }

    void CreateItems(int count)
    {
        // The spacer is the first child, so pooled rows start at sibling index 1, which UpdateData
        // relies on.
        GameObject dummy = new GameObject();
        dummy.transform.SetParent(itemRoot.transform, false);
        layoutElement = dummy.AddComponent<LayoutElement>();

        for (int i = 0; i < count; i++)
        {
            GameObject item = Instantiate(itemPrefab);
            item.transform.SetParent(itemRoot.transform, false);
            LeaderboardItem leaderboardItem = item.GetComponent<LeaderboardItem>();
            itemList.Add(leaderboardItem);
            // Rows are 70 units tall but placed itemHeight (74) apart, leaving a 4-unit gap.
            item.GetComponent<RectTransform>().sizeDelta = new Vector2(itemRoot.GetComponent<RectTransform>().rect.width - 8, 70);
            item.SetActive(false);
        }
    }

    void UpdateLeaderboards()
    {
        bool friends = countryFilter == "friends";
        int generation = requestGeneration;
        GetScores(friends, (list) =>
        {
            // Results of a request that a later refresh superseded, or that arrive after the player
            // has left the leaderboard, are dropped.
            if (generation != requestGeneration || !MenuStateController.Instance.IsMenu(MenuState.LEADERBOARDS))
            {
                return;
            }

            int rank = -1;

            foreach (var score in list)
            {
                if (onlyMyCar)
                {
                    // The my-car filter is applied again here. Skipped entries do not use up a
                    // friends-mode rank.
                    if (score.filterData != CarManager.Instance.GetSelectedCar().prefabName)
                    {
                        continue;
                    }
                }

                if (friends)
                {
                    // Friends get ranks 1, 2, 3 in list order. Other modes use the server rank.
                    if (rank == -1)
                    {
                        rank = 1;
                    }
                    else
                    {
                        rank++;
                    }
                }
                else
                {
                    rank = score.rank;
                }

                Sprite carIcon = CarManager.Instance.GetCarByName(score.filterData).icon;
                var tempScore = score;
                TimeSpan timeSpan = TimeSpan.FromSeconds(score.score);

                // Example: 83.5 seconds becomes "1:23.500", with the separators at size 18.
                string time = string.Format("{0}<size=18>:</size>{1:00}<size=18>.</size>{2:000}",
                (int)timeSpan.TotalMinutes, timeSpan.Seconds, timeSpan.Milliseconds);

                var data = new LeaderboardItem.Data()
                {
                    rank = rank,
                    score = time,
                    player = score.player,
                    carIcon = carIcon,
                    onClick = () =>
                    {
                        PopupController.Instance.ShowTimeTrial(tempScore, score.player, time);
                    }
                };
                // Keyed by rank minus 1, so rank 1 goes to key 0. A repeated rank overwrites the
                // earlier entry.
                dataList[rank - 1] = data;

                // The picture may arrive later. SetSprite marks the data dirty so the bound row
                // picks it up in Update. Textures exactly 8 pixels wide are ignored.
                Profile.GetProfilePic(score.facebook, score.social, (sprite) =>
                {
                    if (sprite != null && data != null && sprite.texture.width != 8)
                    {
                        data.SetSprite(sprite);
                    }
                }, ProfilePictureSize.SMALL);
            }

            loadingIcon.SetActive(false);

            // A page shorter than rankCount ends paging. A full page lets LateUpdate ask for more.
            if (list.Count < rankCount)
            {
                maxReached = true;
            }
            else
            {
                maxReached = false;
            }
            if (updateOnRequest)
            {
                updateOnRequest = false;
                UpdateData(0);
            }
        });
    }

    /// <summary>
    /// Stacks the rows 2 units below the spacer, 74 apart, and sizes the content to the spacer plus
    /// 8 × 74 = 592.
    /// </summary>
    void UpdateItemPositionManual()
    {
        Vector3 temppos = new Vector3(4, 0, 0);
        temppos.y = -layoutElement.preferredHeight - 2;
        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].transform.localPosition = temppos;
            temppos.y -= itemHeight;
        }
        itemRoot.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, layoutElement.preferredHeight + itemList.Count * itemHeight);
    }

    /// <summary>
    /// A non-forced move of at most one row moves one pooled row from one end to the other and
    /// binds only that row. Anything else rebinds all eight rows from currentStart.
    /// </summary>
    void UpdateData(int offset, bool force = true)
    {
        if (Mathf.Abs(currentIndex - currentStart) <= 1 && !force)
        {
            if (currentIndex < currentStart)
            {
                // Example: with currentStart 10 and currentIndex 9, the last row moves to sibling
                // 1, is bound to index 9, and currentStart becomes 9.
                currentStart = Mathf.Max(currentIndex + offset, 0);

                itemList.Insert(0, itemList[itemList.Count - 1]);
                itemList.RemoveAt(itemList.Count - 1);

                LeaderboardItem tempItem = itemList[0];
                tempItem.transform.SetSiblingIndex(1);
                int index = currentIndex + offset;

                if (dataList.ContainsKey(index))
                {
                    tempItem.gameObject.SetActive(true);
                    tempItem.SetData(dataList[index]);
                }
                else
                {
                    tempItem.gameObject.SetActive(false);
                }
            }
            else
            {
                // Example: with currentStart 10 and currentIndex 11, the first row moves to the
                // end, is bound to 11 + 7 = 18, and the rows then cover 11 to 18.
                currentStart = Mathf.Max(currentIndex + offset, 0);

                itemList.Add(itemList[0]);
                itemList.RemoveAt(0);

                LeaderboardItem tempItem = itemList[itemList.Count - 1];
                tempItem.transform.SetAsLastSibling();
                int index = currentIndex + offset + (itemList.Count - 1);

                if (dataList.ContainsKey(index))
                {
                    tempItem.gameObject.SetActive(true);
                    tempItem.SetData(dataList[index]);
                }
                else
                {
                    tempItem.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            currentStart = Mathf.Max(currentIndex + offset, 0);
            for (int i = 0; i < itemList.Count; i++)
            {
                int index = currentStart + i;

                if (dataList.ContainsKey(index))
                {
                    itemList[i].gameObject.SetActive(true);
                    itemList[i].SetData(dataList[index]);
                }
                else
                {
                    itemList[i].gameObject.SetActive(false);
                }
            }
        }
        layoutElement.preferredHeight = currentStart * itemHeight;
        UpdateItemPositionManual();
    }

    void LateUpdate()
    {
        // Example: a scroll offset of 300 gives 300 / 74 ≈ 4.05, so the top row is 4.
        currentIndex = Mathf.Max(0, (int)(Mathf.CeilToInt(itemRoot.localPosition.y) / itemHeight));

        if (currentIndex < currentStart)
        {
            // Shifts back only when data exists for the new top row.
            if (dataList.ContainsKey(currentIndex))
            {
                UpdateData(0, false);
            }
        }
        // The constant 7 is one less than the 8-row pool; the pool shifts when the last visible
        // row passes its end, and a jump of several rows refreshes them all.
        if (currentIndex + 7 >= currentStart + itemCount)
        {
            if (currentIndex - currentStart > 1 || dataList.ContainsKey(currentIndex + 7))
            {
                UpdateData(0, false);
            }
        }

        if (countryFilter != "friends")
        {
            // Example: after ranks 1 to 100 (keys 0 to 99), reaching row 50 finds key 100 missing
            // and requests ranks 101 to 200. Setting maxReached first allows only one page request
            // at a time.
            if (!maxReached && !dataList.ContainsKey(currentIndex + 50))
            {
                maxReached = true;
                startRank += 100;
                UpdateLeaderboards();
            }
            else if (!maxReached && !dataList.ContainsKey(Mathf.Max(0, currentIndex - 50)))
            {
                maxReached = true;
                startRank -= 100;
                UpdateLeaderboards();
            }
        }
    }
    #endregion

    #region Interface

    public override void OnBackButton()
    {
        MenuStateController.Instance.OpenMenu(MenuState.TIME_TRIAL);
    }

    public void OnTrackButton()
    {
        MenuStateController.Instance.OpenMenu(MenuState.TRACK_SELECT);
    }

    public void OnFilter(string filter)
    {
        CloudPlayerPrefs.Instance.SetString("timeTrialFilter", filter);
        RefreshLeaderboard(1, 100);
    }

    /// <summary>
    /// Hides every row and clears all data before fetching. updateOnRequest makes the response
    /// redraw from index 0.
    /// </summary>
    void RefreshLeaderboard(int startRank, int count)
    {
        this.startRank = startRank;
        this.rankCount = count;

        maxReached = true;
        loadingIcon.SetActive(true);
        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].gameObject.SetActive(false);
        }
        dataList.Clear();
        updateOnRequest = true;
        requestGeneration++;
        UpdateLeaderboards();
    }

    /// <summary>
    /// Index 0 means my car only. The first two children of topBar are the tabs: the selected one
    /// is white and the other grey. The scroll is reset to the top before the refresh.
    /// </summary>
    public void SelectTab(int index)
    {
        onlyMyCar = index == 0;

        for (int i = 0; i < 2; i++)
        {
            bool selected = (index == i);
            ButtonHelper helper = topBar.GetChild(i).GetComponent<ButtonHelper>();
            topBar.GetChild(i).GetComponent<TextMeshProUGUI>().color = selected ? new Color(1, 1, 1) : new Color(0.5f, 0.5f, 0.5f);
            helper.UpdateColors();
        }

        itemRoot.localPosition = Vector3.zero;

        RefreshLeaderboard(1, 100);
    }

    #endregion
}
