/*
 * Shows one player's row in a custom race room: name and tag, ready, owner and self markers, car
 * icon, profile picture, and kick and add-friend buttons. SetInfo fills the row from a player and
 * remembers that player; Update re-splits the player's username every frame, and both button
 * handlers act on the same player. While the row is enabled it listens to the room start event to
 * lock or unlock its buttons. SetInfo must run before that event arrives, because the button
 * helpers are fetched there.
 */
using UnityEngine;
using UnityEngine.UI;
using U2;
using ZalreTra;
using I2.Loc;

public class CustomRacePlayerItem : MonoBehaviour {
 
    // 玩家信息
    public Text playerName;
    public Text tag;
    public GameObject readyIcon;
    public Image playerIcon;
    public Image carIcon;
    public Sprite defaultPlayerIcon;
 
    // 按钮状态
    public GameObject kickObject;
    public Button kickButton;
    private ButtonHelper _kickButtonHelper;
    public GameObject friendObject;
    public Button addFriendButton;
    private ButtonHelper _addFriendButtonHelper;
    public Image friendIcon;
 
    // 房主
    public GameObject ownImage; // 玩家自己标志
    public Image homeOwnerImage; // 房间主人标志
    public Color normalColor;
    public Color masterColor; // 房间所有者名字的颜色
 
    /// <summary>
    /// Player last passed to SetInfo. It stays null until then, which keeps UpdateUserName idle,
    /// and it is the player the kick and add-friend handlers act on.
    /// </summary>
    private MyPlayer currentPlayer;

    private void Awake()
    {
        kickButton.onClick.AddListener(OnKickButton);
        addFriendButton.onClick.AddListener(OnAddFriendButton);
    }

    private void OnDestroy() {
        kickButton.onClick.RemoveListener(OnKickButton);
        addFriendButton.onClick.RemoveListener(OnAddFriendButton);
    }

    /// <summary>
    /// Subscribed only while enabled, so hidden rows ignore room start.
    /// </summary>
    private void OnEnable() {
        CustomRaceController.OnRoomStart += OnRoomStart;
    }

    private void OnDisable() {
        CustomRaceController.OnRoomStart -= OnRoomStart;
    }

    public void SetInfo(MyPlayer player)
    {
        readyIcon.SetActive(player.IsReadyForCustomRace);
        homeOwnerImage.gameObject.SetActive(player.IsMaster);
        ownImage.SetActive(player.IsMe);

        // 踢人 
        if(MyPlayer.Me.IsMaster) { // 是房主？否则不显示踢人按钮
            if(player.IsMe) { // 自己也不显示
                kickObject.SetActive(false);
            }
            else {
                kickObject.SetActive(true);
            }
        }
        else {
            kickObject.SetActive(false);
        }
        // Fetched here rather than in Awake, so OnRoomStart can use it only after a SetInfo call.
        _kickButtonHelper = kickButton.GetComponent<ButtonHelper>();

        // 好友
        friendObject.SetActive(!player.IsMe);
        _addFriendButtonHelper = addFriendButton.GetComponent<ButtonHelper>();

        // Without a "car" entry, the icon keeps whatever sprite it had before.
        if(player.Metadata.ContainsKey("car")) {
            string carname = player.Metadata.GetString("car", string.Empty);
            CarInfo car = CarManager.Instance.GetCarByName(carname);
            carIcon.sprite = car.icon;
        }

        // For the local player the whole friend block is already hidden above, so friendship is
        // checked only for others. A friend gets the icon instead of the add button.
        if(!player.IsMe) {
            bool isFriend = SocialFriend.Instance.IsMyFriend(player.ID);
            addFriendButton.gameObject.SetActive(!isFriend);
            friendIcon.gameObject.SetActive(isFriend);
        }

        // The picture is requested only when a different player is set, so refreshing the same
        // player does not fetch it again. The callback may arrive after the row is gone, hence the
        // null check, and a null sprite falls back to the default icon.
        if (player != currentPlayer) {
            currentPlayer = player;
            Profile.GetProfilePic(player.Facebook, player.Social, sprite => {
                if (playerIcon != null) {
                    if (sprite != null) {
                        playerIcon.sprite = sprite;
                    } else {
                        playerIcon.sprite = defaultPlayerIcon;
                    }
                }
            }, ProfilePictureSize.LARGE);
        }
    }

    // 开始后，不可踢人，不可加好友
    void OnRoomStart(bool b)
    {
        // Rows whose add-friend button is hidden, such as the local player or an existing friend,
        // return here and leave the kick button untouched too.
        if(!addFriendButton.gameObject.activeInHierarchy) {
            return;
        }
        addFriendButton.interactable = !b;
        // b true means the room has started: both buttons become non-interactive and their helpers
        // show the inactive state. False restores both.
        if(b) {
            kickButton.interactable = false;
            _kickButtonHelper.SetTargetState(_kickButtonHelper.inactiveState, 0);
            addFriendButton.interactable = false;
            _addFriendButtonHelper.SetTargetState(_addFriendButtonHelper.inactiveState, 0);
        }
        else {
            kickButton.interactable = true;
            _kickButtonHelper.SetTargetState(_kickButtonHelper.normalState, 0);
            addFriendButton.interactable = true;
            _addFriendButtonHelper.SetTargetState(_addFriendButtonHelper.normalState, 0);
        }
    }

    /// <summary>
    /// Splits a coloured prefix off the name: everything up to and including the first
    /// "&lt;/color&gt;" goes to tag, and the rest goes to playerName. Example: in
    /// "&lt;color=red&gt;[A]&lt;/color&gt;Bob" the marker starts at 14, and adding its 8 characters
    /// gives 22. Tag then gets "&lt;color=red&gt;[A]&lt;/color&gt;" and the name gets "Bob".
    /// Without a marker, the tag is hidden and emptied.
    /// </summary>
    void UpdateUserName()
    {
        if(currentPlayer == null)
            return;
        string str = currentPlayer.Username;
        int startOfColor = str.IndexOf("</color>");
        tag.gameObject.SetActive(startOfColor >= 0);
        if (startOfColor >= 0)
        {
            startOfColor += 8;
            playerName.text = str.Substring(startOfColor);
            tag.text = str.Substring(0, startOfColor);
        }
        else
        {
            playerName.text = str;
            tag.text = "";
        }
    }

    /// <summary>
    /// Runs each frame so name changes on the stored player show without another SetInfo call.
    /// </summary>
    void Update()
    {
        UpdateUserName();
    }

    /// <summary>
    /// Kicking needs three things at click time: the local player owns the room, the row is not the
    /// local player, and the start timer is at or below zero. A confirmation popup then shows the
    /// displayed name, and only OK sends the kick for the current room. Otherwise a red toast
    /// appears.
    /// </summary>
    void OnKickButton() {
        if(MyPlayer.Me.IsMaster && currentPlayer != MyPlayer.Me && CustomRaceHelper.Instance.StartGameTimer <= 0) {
            U2.Debugger.LogFormatColor("green", "踢人成功.");
             MyPlayer kickTarget = currentPlayer;
             PopupController.Instance.ConfirmationPopup(ScriptLocalization.Get("KICKING_PLAYER"), string.Format(ScriptLocalization.Get("ROOM_KICK_CONTENT"), playerName.text), ok => {
                if(ok) {
                    // The player is taken when the popup opens, not when it confirms.
                    MultiplayerHelper.roomKickPlayer(GameRoom.CurrentRoom.ID, kickTarget.ID);
                }
            }, true);
        }
        else {
            U2.Debugger.LogFormatColor("red", "踢人失败. MyPlayer.Me.IsMaster = {0}, currentPlayer =! Me = {1}, StartGameTimer = {2}", MyPlayer.Me.IsMaster, currentPlayer != MyPlayer.Me, CustomRaceHelper.Instance.StartGameTimer);
            SubMenuStateController.Instance.OpenSubMenu(SubMenuState.TOAST, null, ToastColor.Red, ScriptLocalization.Get("FRIENDS_MESSAGE_FAILURE"));
        }
    }

    /// <summary>
    /// Opens the add-friend notice for the stored player's ID, so SetInfo must have set
    /// currentPlayer first.
    /// </summary>
    void OnAddFriendButton() {
        SubMenuStateController.Instance.OpenSubMenu(SubMenuState.SOCIAL_NOTICE, null, SocialNoticeType.AddFriend, currentPlayer.ID);
    }
}
