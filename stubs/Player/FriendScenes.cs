// The friends of the mainmenu scene as the editor had set them: FRIEND's tab in the bottom bar; FRIEND's friends,
// together and search tabs over one search box, with the friend and search lists; the friend-request list
// (FRIEND_APPLICATION) and the social notices over the menus; the custom lobby's invite panel with its lists.
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using ZalreTra;

namespace GamePlayer
{
    public static partial class Scenes
    {
        static void MakeFriends(MenuStateController menus, Transform subMenus)
        {
            var tabs = (MenuTabController)Field(menus, "tabController");
            var tab = Child(tabs.transform, "FRIEND");
            tab.AddComponent<TabButton>().menuState = MenuState.FRIEND;
            // The tab's red dot: the shared config's red dot 1, a friend request waiting.
            var dot = tab.AddComponent<RedDotTrigger>();
            dot.id = 1;
            RedDot(dot.redDotObject);

            var friend = Menu<FriendMenuController>(menus, "friend");
            Under(friend.searchObject.GetComponent<Transform>(), friend.searchInput, friend.searchCancleButton, friend.searchButton);
            Under(friend.searchButton, friend.searchButtonText);
            var friends = (FriendScrollFriends)Wire(friend, "friendScrollFriends", "FriendScrollFriends");
            Rows<FriendScrollItemFriend>(friends, FriendType.Friends);
            Label(friends.friendNoBody, "FRIENDS_NOBODY");
            Label(friends.searchTips, "FRIENDS_SEARCH_NONE");
            var search = (FriendScrollSearch)Wire(friend, "friendScrollSearch", "FriendScrollSearch");
            Rows<FriendScrollItemSearch>(search, FriendType.Recommended);
            // The spinner's object is what the list shows while it waits for the search.
            Under(search.searching.GetComponent<Transform>(), search.searchImage, search.loadingIcon);
            Label(search.searchTips, "FRIENDS_SEARCH_NONE");

            var requests = Child(subMenus.Find("FriendApplicationController"), "friendScrollApplication").AddComponent<FriendScrollApplication>();
            Rows<FriendScrollItemApplication>(requests, FriendType.Invite);
            Label(requests.noApplicationNotice, "APPLICATION_NONE");

            var notices = subMenus.gameObject.GetComponentInChildren<SocialNoticeController>(true);
            foreach (var notice in new SocialNoticeBase[] { notices.addFriendNotice, notices.friendRequestNotice, notices.inviteJoinRoomNotice })
            {
                notice.okButton.gameObject.AddComponent<ButtonHelper>();
                Under(notice.okButton, notice.okText);
                Under(notice.cancleButton, notice.cancleText);
            }
            var invite = notices.inviteJoinRoomNotice;
            Under(invite.refuseInviteToggle, invite.refuseInviteToggleText);
            invite.refuseInviteToggleText.gameObject.AddComponent<Localize>().Term = "ROOM_INVITATION_REFUSE";

            var invitation = (FriendInvitationController)Wire(Menu<CustomRaceController>(menus, "customRaceLobby"), "friendInvitationController", "FriendInvitationController");
            foreach (var list in new[] { "friendScrollInvitation", "teamScrollInvitation", "latelyScrollInvitation" })
            {
                var scroll = (FriendScrollInvitiation)Wire(invitation, list, "FriendScrollInvitiation");
                Rows<FriendScrollItemInvitation>(scroll, list == "teamScrollInvitation" ? FriendType.Team : list == "latelyScrollInvitation" ? FriendType.Lately : FriendType.Friends);
                scroll.ScrollItemPrefab.GetComponent<FriendScrollItemInvitation>().invitationButton.gameObject.AddComponent<ButtonHelper>();
            }
        }

        /// <summary>A list of one kind of players: its row template, an inactive child with the row's component, and a viewport four rows high.</summary>
        static void Rows<T>(FriendScrollBase list, FriendType type) where T : FriendScrollItemBase
        {
            list.friendType = type;
            var row = list.ScrollItemPrefab;
            row.SetActive(false);
            row.AddComponent<RectTransform>().sizeDelta = new Vector2(400, 100);
            row.AddComponent<T>();
            list.viewport.sizeDelta = new Vector2(400, 400);
        }

        /// <summary>A fixed text of the view, in the language table's words, hidden until the list shows it.</summary>
        static void Label(GameObject go, string term)
        {
            go.SetActive(false);
            go.AddComponent<Text>();
            go.AddComponent<Localize>().Term = term;
        }
    }
}
