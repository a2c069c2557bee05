/*
 * Shows the player's own clan lobby from ClanHelper.LatestResponse: name, tag, score, icon,
 * pending request count and the clan chat channel. While enabled, it redraws on each
 * ClanHelper.OnClanUpdated event. Every frame it also keeps the chat controller on the clan
 * channel, asks ChatController to connect if needed and shows the online count.
 */
using VallaNex;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class ClanLobbyController : MonoBehaviour
{
    public Text clanName;
    public Text clanTag;
    public TMPro.TextMeshProUGUI clanScore;
    public TMPro.TextMeshProUGUI requestsText;
    public Image iconBG;
    public Image icon;
    public GameObject profileButton;
    public GameObject requestButton;
    public TMPro.TextMeshProUGUI playersOnline;
    private string channelID;
    public MenuChatController chatController;

    void OnDisable()
    {
        // Paired with the subscription in OnEnable, so toggling the object never stacks handlers.
        ClanHelper.OnClanUpdated -= UpdateContent;
    }

    public void OnEnable()
    {
        // Subscribes first, then draws once immediately so the view is current without waiting for
        // an event.
        ClanHelper.OnClanUpdated += UpdateContent;
        UpdateContent();
    }

    private void UpdateContent()
    {
        Debug.Log(ClanHelper.LatestResponse.ToString());

        // The requests button is shown only when GetPlayerPermission returns exactly 10.
        requestButton.SetActive(ClanHelper.GetPlayerPermission() == 10);
        clanName.text = MyExtensions.GetString(ClanHelper.LatestResponse, "clanName");
        clanTag.text = Utils.GetTag(MyExtensions.GetString(ClanHelper.LatestResponse, "clanTag"));
        clanScore.text = MyExtensions.GetString(ClanHelper.LatestResponse, "clanScore");
        // Pending requests are the entries in members beyond ClanHelper.GetMemberCount. For
        // example, 12 entries and 10 members give 2.
        int requests = MyExtensions.GetArray(ClanHelper.LatestResponse, "members").Count - ClanHelper.GetMemberCount();
        requestsText.text = ScriptLocalization.Get("REQUESTS");
        if (requests > 0) requestsText.text += " (" + requests + ")";

        SimpleJson.JsonObject profileJson = MyExtensions.GetJson(ClanHelper.LatestResponse, "clanIcon");
        iconBG.color = ChatItem.HexToColor(MyExtensions.GetString(profileJson, "color", "FF0000"));
        icon.sprite = MenuStateController.Instance.clanIcons[MyExtensions.GetInt(profileJson, "iconID", 0)];
        // The channel name is the fixed prefix plus the clan id, for example clanChatChannel42.
        channelID = "clanChatChannel" + MyExtensions.GetInt(ClanHelper.LatestResponse, "clanId");
        // Clearing before SetChannel drops messages left from any earlier channel.
        chatController.ClearMessages();
        chatController.SetChannel(channelID);
    }

    void Update()
    {
        // Recomputed every frame, so the channel follows the latest clanId even without an
        // OnClanUpdated event.
        channelID = "clanChatChannel" + MyExtensions.GetInt(ClanHelper.LatestResponse, "clanId");
        chatController.channelID = channelID;
        ChatController.Instance.ConnectIfNeeded(channelID);

        if(playersOnline != null) {
            playersOnline.text = "Players online: " + ChatClient.Instance.GetClients(channelID).Count;
        }
    }

    public void OnProfileButton()
    {
        Debug.Log("on profile button");

                Debug.Log("pressed clan button");
                // Loads the player list for the current clan id and opens the clan profile menu
                // with it, the same way the browse list's click handler does.
                ClanHelper.ListPlayers(MyExtensions.GetInt(ClanHelper.LatestResponse, "clanId"), BackendHelper.Create(BackendHelper.PopupSettings.LOADING_WITH_CANCEL, (SimpleJson.JsonObject json) =>
                {
                    Debug.Log("clan profile info: " + json.ToString());
                    ClanProfileMenuController.clanJson = json;
                    MenuStateController.Instance.OpenMenu(MenuState.CLAN_PROFILE_MENU);
                }, "LOADING_CLAN_PROFILE", "WAITING_FOR_SERVER"));

    }

    public void OnRequestsButton()
    {
        Debug.Log("on requests button");
        MenuStateController.Instance.OpenMenu(MenuState.REQUEST_MENU);
    }
}
