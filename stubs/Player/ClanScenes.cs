// The mainmenu scene's clan screens as the editor had set them: the clan menu's tabs (the own clan's lobby with its chat,
// the browser's search and rank list, the create form with its price), a clan's profile and the join requests, the row
// prefabs they instantiate, the clan icons and colours they pick from, and the custom room lobby's own chat panel.
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
    public static partial class Scenes
    {
        static void MakeClans(MenuStateController menus)
        {
            for (int i = 0; i < 4; i++) menus.clanIcons.Add(Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero));
            menus.clanBGColors.AddRange(new[] { Color.red, Color.green, Color.blue, Color.yellow });
            Obj("ChatController", "ChatController");

            var clan = Menu<ClanMenuController>(menus, "clanMenu");
            // The tabs in their index order: the own clan (or the create form) and the browser.
            string[] tabs = { "MyClanTab", "BrowseTab" };
            for (int i = 0; i < tabs.Length; i++)
            {
                int tab = i;
                var button = AddButton(clan.topBar, tabs[i], () => clan.OnTabButton(tab));
                button.gameObject.AddComponent<TMPro.TextMeshProUGUI>();
                button.gameObject.AddComponent<ButtonHelper>();
            }
            var form = clan.notInClanContent.transform;
            Under(form, clan.clanName, clan.clanTag, Wire(clan, "priceController", "PriceController"));
            AddButton(form, "CreateButton", clan.OnCreateClan);

            var lobby = clan.myClanContent.AddComponent<ClanLobbyController>();
            lobby.profileButton.AddComponent<Button>().onClick.AddListener(lobby.OnProfileButton);
            lobby.requestButton.AddComponent<Button>().onClick.AddListener(lobby.OnRequestsButton);
            Under(lobby.requestButton.transform, lobby.requestsText);
            Chat((MenuChatController)Wire(lobby, "chatController", "MenuChatController"));

            var browse = clan.clanBrowseContent.AddComponent<ClanBrowseController>();
            AddButton(browse.transform, "SearchButton", browse.OnSearch);
            var scroll = (CustomScroll)Wire(browse, "scroll", "CustomScroll");
            Object.DestroyImmediate(scroll.ScrollItemPrefab);
            scroll.ScrollItemPrefab = (GameObject)Resources.Load("ClanBrowseItem");
            scroll.viewport.sizeDelta = new Vector2(600f, 600f);

            var profile = Menu<ClanProfileMenuController>(menus, "clanProfileMenu");
            Object.DestroyImmediate(profile.clanMemberItemPrefab);
            profile.clanMemberItemPrefab = (GameObject)Resources.Load("ClanMemberItem");
            profile.joinButton.AddComponent<Button>().onClick.AddListener(profile.OnRequestToJoin);
            profile.leaveButton.AddComponent<Button>().onClick.AddListener(profile.OnLeaveClan);

            var requests = Menu<RequestMenuController>(menus, "clanRequests");
            Object.DestroyImmediate(requests.requestItemPrefab);
            requests.requestItemPrefab = (GameObject)Resources.Load("RequestItem");

            var room = Menu<CustomRaceController>(menus, "customRaceLobby");
            var roomChat = (MenuChatController)Wire(room, "chatController", "MenuChatController");
            Under(room.chatPanel.transform, roomChat);
            Chat(roomChat);
        }

        /// <summary>A chat panel: the message line (the template of its pool) in the scroll view, the input and its send button.</summary>
        static void Chat(MenuChatController chat)
        {
            Under(chat.scrollRect, chat.contentRoot);
            Under(chat.contentRoot, chat.chatText);
            Under(chat.inputRoot.transform, chat.chatInput);
            AddButton(chat.inputRoot.transform, "SendButton", chat.OnSendButton);
        }

        /// <summary>The clan screens' row prefabs (Prefabs.Make): a clan of the browser, a member of a clan's profile, a join request.</summary>
        public static GameObject ClanItem(string kind)
        {
            var go = new GameObject(kind);
            go.SetActive(false);
            go.AddComponent<RectTransform>();
            switch (kind)
            {
                case "ClanBrowseItem":
                    var clan = go.AddComponent<ClanBrowseItem>();
                    go.AddComponent<Button>().onClick.AddListener(clan.Click);
                    break;
                case "ClanMemberItem":
                    go.AddComponent<ClanMemberItemController>();
                    break;
                case "RequestItem":
                    var request = go.AddComponent<RequestItemController>();
                    request.acceptButton.AddComponent<Button>().onClick.AddListener(request.OnAcceptButton);
                    AddButton(go.transform, "RejectButton", request.OnRejectButton);
                    break;
            }
            return go;
        }
    }
}
