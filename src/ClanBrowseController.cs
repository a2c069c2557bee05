/*
 * Fills a paged clan list in a CustomScroll, keyed by rank. On first enable it asks the server for
 * the page around the player's own rank. After that, the scroll's OnRequestMore callback asks for
 * the previous or next page of count clans. Every server reply goes to HandleResponse, which turns
 * clan JSON into ClanBrowseItem.ClanData placed at consecutive ranks, clears isLoading and
 * positions the scroll. startRank, isLoading and the hasMore flags carry paging state from request
 * to reply.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ClanBrowseController : MonoBehaviour
{
    public InputField searchInput;
    public CustomScroll scroll;
    public GameObject loadingItem;

    /// <summary>
    /// Rank of the first clan in the latest requested page. Each reply overwrites it with the
    /// server's startRank.
    /// </summary>
    private int startRank;
    /// <summary>
    /// Set when a page request is sent and cleared in HandleResponse, so only one page request is
    /// in flight at a time.
    /// </summary>
    private bool isLoading;
    private int count = 50;
    private bool hasMoreBefore = true;
    /// <summary>
    /// Cleared when a reply brings fewer than count clans, which stops requests for later pages.
    /// </summary>
    private bool hasMoreAfter = true;

    void Awake()
    {
        // Registered in Awake and removed in OnDestroy, so the scroll keeps no callback to a
        // destroyed controller.
        scroll.OnRequestMore = new System.Action<bool>(LoadMoreScores);
    }

    void OnDestroy()
    {
        scroll.OnRequestMore = null;
    }

    private void LoadMoreScores(bool isTop)
    {
        Debug.Log("clan browse: load more scores");
        if (!isLoading)
        {
            if (isTop)
            {
                if (hasMoreBefore)
                {
                    if (startRank > 0)
                    {
                        isLoading = true;
                        // Steps back one page but never below zero. For example, startRank 30 with
                        // count 50 requests ranks 0 to 49.
                        startRank = Mathf.Max(0, startRank - count);

                    }
                }
            }
            else
            {
                if (hasMoreAfter)
                {
                    isLoading = true;
                    // The next page starts just after the highest rank already in the scroll. The
                    // scroll must already hold data, since Last throws on an empty sequence.
                    startRank = scroll.ScrollDataKeysSorted.Last() + 1;
                }
            }


            if (isLoading)
            {
                // Paging always uses an empty search string, not the text in searchInput.
                ClanHelper.SearchClan("", startRank, count, HandleResponse);
                Debug.Log("Clan browse get ranks " + startRank + "-" + (startRank + count));
            }
        }

    }

    void OnEnable()
    {
        // Only an enable with an empty scroll centers on the player's profile rank; later enables
        // keep the loaded data.
        if (scroll.ScrollData.Count == 0)
        {

            int rank = MyExtensions.GetInt(Profile.GetProfile().root, "rank");
            ClanHelper.SearchClanRank(rank, count, HandleResponse);
            Debug.Log("Clan browse with rank");

        }
    }

    public void OnSearch()
    {
        Debug.Log("Clan Search");
        // A non-empty search clears loaded data and starts at rank 0. An empty one repeats the
        // unfiltered query at the current startRank without clearing.
        if (string.Compare(searchInput.text, string.Empty) != 0)
        {
            scroll.ScrollData.Clear();
            startRank = 0;
            ClanHelper.SearchClan(searchInput.text, startRank, count, HandleResponse);
        }
        else
        {
            ClanHelper.SearchClan("", startRank, count, HandleResponse);
        }

    }

    void HandleResponse(Backend.JsonResponse response)
    {
        isLoading = false;
        if (response.json.ContainsKey("clans"))
        {
            // Falls back to the requested startRank when the reply lacks one.
            startRank = MyExtensions.GetInt(response.json, "startRank", startRank);

            //cache first item
            int currentIndex = scroll.currentIndex;
            // Ranks for this page are assigned one by one from startRank.
            int firstShown = startRank; //rank
            // Captured before any data is added, so UpdateData runs only when the scroll was
            // empty.
            bool first = scroll.ScrollData.Count == 0;
            var clans = MyExtensions.GetArray(response.json, "clans");
            Debug.Log("clan json: " + response.json.ToString());

            // An empty page leaves the scroll, hasMoreAfter and the loading item unchanged.
            if (clans.Count > 0)
            {
                foreach (SimpleJson.JsonObject clanEntry in clans)
                {
                    clanEntry["type"] = "clan";
                    ClanBrowseItem.ClanData data = new ClanBrowseItem.ClanData();
                    data.name = MyExtensions.GetString(clanEntry, "name");
                    data.tag = MyExtensions.GetString(clanEntry, "tag");
                    data.clanScore = MyExtensions.GetInt(clanEntry, "clanScore");
                    data.memberCount = MyExtensions.GetInt(clanEntry, "memberCount");
                    data.clanMemberMax = MyExtensions.GetInt(clanEntry, "clanSize");
                    SimpleJson.JsonObject profileJson = MyExtensions.GetJson(clanEntry, "icon");
                    data.bgColor = ChatItem.HexToColor(MyExtensions.GetString(profileJson, "color", "FF0000"));
                    int iconID = MyExtensions.GetInt(profileJson, "iconID", 0);
                    // An iconID outside the icon list falls back to 0, and an empty list gives no
                    // sprite. For example, iconID 7 with 5 icons uses icon 0.
                    iconID = MenuStateController.Instance.clanIcons.Count > iconID ? iconID : 0;
                    data.icon = MenuStateController.Instance.clanIcons.Count > 0 ?
                        MenuStateController.Instance.clanIcons[iconID] : null;

                    // Clans without an id get no click handler, so ClanBrowseItem.Click does
                    // nothing for them.
                    int clanID = MyExtensions.GetInt(clanEntry, "id", -1);
                    if(clanID >= 0) {
                        data.onClick = () =>
                        {
                            Debug.Log("pressed clan button");
                            // The click loads the clan's player list behind a cancellable loading
                            // popup, stores the JSON for ClanProfileMenuController and opens that
                            // menu.
                            ClanHelper.ListPlayers(clanID, BackendHelper.Create(BackendHelper.PopupSettings.LOADING_WITH_CANCEL, (SimpleJson.JsonObject json) =>
                            {
                                Debug.Log("clan profile info: " + json.ToString());
                                ClanProfileMenuController.clanJson = json;
                                MenuStateController.Instance.OpenMenu(MenuState.CLAN_PROFILE_MENU);
                            }, "Loading clan profile", "WAITING_FOR_SERVER"));
                        };
                    }

                    scroll.SetData(firstShown, data);
                    firstShown++;
                }

                int searchedItem = MyExtensions.GetInt(response.json, "searchedRank", -1);

                if (first)
                {
                    scroll.UpdateData();
                }

                // If the reply names a searchedRank, the scroll jumps to it. Otherwise it returns
                // to the index it showed before this page was added.
                if (searchedItem >= 0)
                {
                    startRank = searchedItem;
                    scroll.SetFirstItem(searchedItem);
                }
                else
                {
                    scroll.SetFirstItem(currentIndex);
                }

                // Once data arrives, the loading placeholder is moved back under this controller
                // and hidden.
                loadingItem.transform.SetParent(transform);
                loadingItem.SetActive(false);
                // A page shorter than count marks the end of the list, for example 12 clans with
                // count 50.
                hasMoreAfter = clans.Count >= count;
            }




        }
    }
}
