/*
 * Runs the room-browser menu for one region at a time. OnEnable fills the region dropdown and
 * points MultiplayerHelper at the saved region. It then clears the list, which requests a fresh
 * room list. Update polls again every 10 seconds while no request is pending. OnRoomsUpdated,
 * subscribed in Awake, rebuilds roomItems by room ID, reusing, creating and destroying rows. The
 * updatingRooms flag, set in RefreshRoomList and cleared in OnRoomsUpdated, keeps at most one
 * request outstanding. A pull-to-refresh gesture is handled by onEndDrag, and the boundPeriod
 * state in Update animates the list back through onBounceBack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ZalreTra;

public class RoomMenuController : BaseMenuController
{
    /// <summary>
    /// Saved region filter in CloudPlayerPrefs, defaulting to the closest region. Both the getter
    /// and setter upper-case it so it matches the upper-cased dropdown entries.
    /// </summary>
    public static string CustomRaceRegion
    {
        get { return CloudPlayerPrefs.Instance.GetString("customRaceFilter", RegionSelector.ClosestRegion.ToUpper());  }
        private set { CloudPlayerPrefs.Instance.SetString("customRaceFilter", value.ToUpper()); }
    }

    public Transform itemRoot;

    /// <summary>
    /// Room ID to row. Its count decides whether the info label and searching indicator show.
    /// </summary>
    private Dictionary<string, RoomItemHelper> roomItems = new Dictionary<string, RoomItemHelper>();

    public GameObject roomPrefab;

    public Transform topBar;

    public Text infoLabel;

    public Transform loadingIcon;

    public GameObject connectingRoot;
    public GameObject normalRoot;

    public GameObject Searching;

    public Text createRoom;
    public Text QuickRoom;

    /// <summary>
    /// Pull-to-refresh state: 0 is idle, 1 is bouncing back after a long pull, and 2 is waiting,
    /// then bouncing back, after a short drag or a finished long pull.
    /// </summary>
    public int boundPeriod = 0;
    public float boundTime = 0;
    public ScrollRect scrollRect;

    public MyDropDown dropDownFilter;
    
    public void Awake()
    {
        dropDownFilter.onValueChanged += OnFilter;

        MultiplayerHelper.OnRoomsUpdated += OnRoomsUpdated;
    }

    /// <summary>
    /// True from the moment a list request is sent until OnRoomsUpdated arrives. While true, the
    /// poll timer stops and further requests are skipped.
    /// </summary>
    private bool updatingRooms = false;

    /// <summary>
    /// Builds the dropdown options by moving the language's region to the front when it is
    /// available and not already first, then upper-casing every entry. For example, with available
    /// regions A, B, C and language region C, the result is C, A, B.
    /// </summary>
    string[] SetRegionSelect()
    {
        string[] regionSelectList;
        string language = RegionSelector.GetRegionFromLanguage();
        string[] region = RegionSelector.AvailableRegions;
        if (region[0] != language)
        {
            if (MyExtensions.Contains(language, region))
            {
                List<string> tempRegions = new List<string>(region);
                if (tempRegions.Remove(language))
                {
                    tempRegions.Insert(0, language);
                }
                regionSelectList = tempRegions.Select(s => s.ToUpper()).ToArray();
            }
            else
            {
                regionSelectList = region.Select(s => s.ToUpper()).ToArray();
            }
        }
        else
        {
            regionSelectList = region.Select(s => s.ToUpper()).ToArray();
        }
        return regionSelectList;
    }

    public void OnEnable()
    {     
        dropDownFilter.CreateItems(SetRegionSelect(), CustomRaceRegion);

        infoLabel.text = I2.Loc.ScriptLocalization.Get("SEARCHING_FOR_ROOMS");
        createRoom.text = I2.Loc.ScriptLocalization.Get("CREAT_ROOM");
        QuickRoom.text = I2.Loc.ScriptLocalization.Get("ENTER_ROOM");
        loadingIcon.gameObject.SetActive(true);
        connectingRoot.SetActive(false);
        normalRoot.SetActive(true);

        // CurrentRegion is set before ClearRooms so that the request ClearRooms sends goes to the
        // saved region.
        MultiplayerHelper.CurrentRegion = CustomRaceRegion;

        ClearRooms();

        SelectTab(0);
        Singleton<SocialPlayer>.Instance.ActState = (int)SocialPlayerActState.ONLINE;
    }
    private void OnDestroy()
    {
        dropDownFilter.onValueChanged -= OnFilter;

        MultiplayerHelper.OnRoomsUpdated -= OnRoomsUpdated;
    }

    public void OnFilter(string filter) {
        Debug.Log(filter + " - " + CustomRaceRegion);

        // Only a real change switches the region, saves it and clears the list. Choosing the
        // current region again does nothing.
        if (filter != CustomRaceRegion)
        {
            MultiplayerHelper.CurrentRegion = filter;
            CustomRaceRegion = filter;
            ClearRooms();
        }
    }

    private float roomUpdateTimer = 0;
    public override void Update()
    {
        base.Update();

        // Spins the loading icon at 480 degrees per second, clockwise.
        loadingIcon.Rotate(new Vector3(0, 0, -Time.deltaTime * 480));
        if (roomItems.Count == 0)
        {
            infoLabel.gameObject.SetActive(true);
        }
        else
        {
            infoLabel.gameObject.SetActive(false);
        }

        if (!updatingRooms)
        {
            roomUpdateTimer += Time.deltaTime;
            // The timer is reset only in RefreshRoomList and does not count while a request is
            // pending, so polls are at least 10 seconds apart.
            if (roomUpdateTimer >= 10f)
            {
                RefreshRoomList();
            }
        }

        if (boundPeriod == 1)
        {
            onBounceBack();
        }
        else if (boundPeriod == 2)
        {
            boundTime += Time.deltaTime;
            // State 2 waits at least one second and until the pending request finishes before
            // hiding the indicator and bouncing back.
            if (!updatingRooms && boundTime > 1)
            {
                Searching.SetActive(false);
                onBounceBack();
            }
        }
        else
        {
            Searching.gameObject.SetActive(roomItems.Count == 0);
        }
    }

    private void RefreshRoomList()
    {
        if (!updatingRooms)
        {
            Debug.Log("refresh rooms");
            roomUpdateTimer = 0;
            MultiplayerHelper.GetRoomList();
            updatingRooms = true;
        }
    }

    /// <summary>
    /// Destroys every row and empties both the local map and MultiplayerHelper.Rooms, then requests
    /// a list. If a request is already pending, RefreshRoomList skips, and that pending reply
    /// refills the list.
    /// </summary>
    private void ClearRooms()
    {
        foreach (var kvp in roomItems)
        {
            Destroy(kvp.Value.gameObject);
        }

        roomItems.Clear();
        MultiplayerHelper.Rooms.Clear();
        RefreshRoomList();
    }

    /// <summary>
    /// New rows start inactive and appear after 0.1 s. The null check covers a row destroyed in the
    /// meantime, because Unity's == null is true for destroyed objects.
    /// </summary>
    IEnumerator EnableRoom(RoomItemHelper room)
    {
        yield return new WaitForSeconds(0.1f);
        if (room != null)
        {
            room.gameObject.SetActive(true);
        }
    }

    public void OnRoomsUpdated(string region)
    {
        // Cleared first so that polling resumes even when the menu is hidden or the reply is
        // discarded.
        updatingRooms = false;
        if (this.gameObject.activeInHierarchy)
        {
            // A reply for another region is dropped and the current rows are kept.
            if (region != CustomRaceRegion)
            {
                Debug.LogError("received room list for old region, from: " + region + "cs region: " + CustomRaceRegion);
                return;
            }
            // Starts with every existing ID. Each ID found in the new list is removed, and the
            // remainder is destroyed below.
            List<string> oldRoomIds = new List<string> (roomItems.Keys);
            Debug.Log("Found rooms: " + oldRoomIds.Count);
            List<GameRoom> rooms = new List<GameRoom>(MultiplayerHelper.Rooms);
            // Sorts open rooms before closed ones, then rooms without a password before locked
            // ones. List.Sort is unstable, so rooms that tie come out in an unspecified order.
            rooms.Sort( (x,y) => 
                {
                    if (x.IsOpen && !y.IsOpen)
                    {
                        return -1;
                    }
                    if (!x.IsOpen && y.IsOpen)
                    {
                        return 1;
                    }
                    if (!x.HasPassword && y.HasPassword)
                    {
                        return -1;
                    }
                    if (x.HasPassword && !y.HasPassword)
                    {
                        return 1;
                    }
                    return 0;
                }
            );
            foreach (GameRoom room in rooms)
            {
                
                RoomItemHelper roomItem = null;
                if (!roomItems.ContainsKey(room.ID))
                {
                    roomItem = Instantiate(roomPrefab).GetComponent<RoomItemHelper>();
                    roomItems[room.ID] = roomItem;
                    roomItem.gameObject.SetActive(false);
                    StartCoroutine(EnableRoom(roomItem));
                }
                else
                {
                    roomItem = roomItems[room.ID];
                }

                // Detaching, then reattaching without keeping the world position, puts each row as
                // the last child of itemRoot. Because of this, row order follows the sorted order
                // for both new and reused rows.
                roomItem.transform.SetParent(null);
                roomItem.transform.SetParent(itemRoot, false);
                roomItem.transform.localPosition = Vector3.zero;
                roomItem.transform.localScale = Vector3.one;
                roomItem.SetInfo(room);

                oldRoomIds.Remove(room.ID);
            }

            // IDs left over are rooms missing from the reply, so their rows are destroyed and
            // unmapped.
            foreach (string oldRoomId in oldRoomIds)
            {
                Destroy(roomItems[oldRoomId].gameObject);
                roomItems.Remove(oldRoomId);
            }
        }
    }
    
    /// <summary>
    /// For the close button
    /// </summary>
    public override void OnBackButton()
    {
        base.OnBackButton();
        // Closing this menu also disconnects from multiplayer.
        MultiplayerHelper.Disconnect();
    }

    public void OnCreateRoom()
    {
        MultiplayerHelper.OnResetState();
        Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.Room, new object[] { 3, 2 });
        MenuStateController.Instance.OpenMenu(MenuState.CREATE_ROOM);
    }

    void SelectTab(int index)
    {
        // Only the first child of topBar is styled. The selected tab is white, other tabs grey,
        // and then the ButtonHelper refreshes its colours.
        int count = 1;
        for (int i = 0; i < count; ++i)
        {
            bool selected = (index == i);
            var button = topBar.GetChild(i).GetComponent<ButtonHelper>();
            topBar.GetChild(i).GetComponent<TMPro.TextMeshProUGUI>().color = selected ? new Color(1, 1, 1) : new Color(0.5f, 0.5f, 0.5f);
            button.UpdateColors();
        }
    }
    /// <summary>
    /// Returns the rows that pass CanQuickJoin, in dictionary order.
    /// </summary>
    public List<RoomItemHelper> GetFreeRoomList()
    {
        List<RoomItemHelper> freeRooms = new List<RoomItemHelper>();
        foreach (var kvp in roomItems)
        {
            if (kvp.Value.CanQuickJoin())
            {
                freeRooms.Add(kvp.Value);
            }
        }
        return freeRooms;
    }
    public void OnQuickJoin()
    {
        MultiplayerHelper.OnResetState();
        Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.Room, new object[] { 2, 2 });
        MultiplayerHelper.quickEnterRoom();
    }

    public void onEndDrag()
    {
        // Pulling the list below -80 shows the searching indicator, requests a refresh and starts
        // the bounce (state 1). A shorter pull goes to state 2 with its timer reset.
        if (itemRoot.localPosition.y < -80f)
        {
            if (Searching!= null)
            {
                Searching.gameObject.SetActive(true);
            }            
            RefreshRoomList();
            boundPeriod = 1;
        }
        else
        {
            boundPeriod = 2;
            boundTime = 0;
        }
    }

    /// <summary>
    /// Runs every frame in states 1 and 2. It turns off inertia and elastic clamping and raises the
    /// list by 10 units per frame. For example, from -120 the list goes to -110, -100, -90 and -80,
    /// which is not above -80, then -70, where state 1 becomes 2 to wait for the refresh.
    /// </summary>
    public void onBounceBack()
    {
        scrollRect.inertia = false;
        scrollRect.movementType = ScrollRect.MovementType.Unrestricted;
        itemRoot.localPosition = new Vector3(itemRoot.localPosition.x, itemRoot.localPosition.y + 10.0f, itemRoot.localPosition.z);
        if (itemRoot.localPosition.y > -80f && boundPeriod == 1)
        {
            boundPeriod = 2;
            boundTime = 0;
        }
        else if (itemRoot.localPosition.y > 0)
        {
            boundPeriod = 0;
            scrollRect.movementType = ScrollRect.MovementType.Elastic;
            scrollRect.inertia = true;
        }
    }
}
