// The custom rooms of the mainmenu scene as the editor had set them: JOIN_CREATE (the room list with its row template,
// the region drop-down, create and quick join), CREATE_ROOM (track, laps, player count, the password switch and field)
// and CUSTOMRACE_LOBBY (a row a player with kick and add-friend, ready/start, settings and garage).
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
    public static partial class Scenes
    {
        static void MakeRooms(MenuStateController menus)
        {
            var join = Menu<RoomMenuController>(menus, "joinCreate");
            // The one tab of the list (SelectTab colours it).
            var tab = Child(join.topBar, "RoomsTab");
            tab.AddComponent<TextMeshProUGUI>();
            tab.AddComponent<ButtonHelper>();
            var filter = (MyDropDown)Wire(join, "dropDownFilter", "MyDropDown");
            filter.dropDownPanel.SetActive(false);
            filter.dropDownItemPrefab.SetActive(false);
            filter.dropDownItemPrefab.AddComponent<DropDownMenuItem>();
            AddButton(filter.transform, "RegionButton", filter.OnClick);
            Under(join.scrollRect, join.itemRoot);
            var row = join.roomPrefab;
            // The row template stays inactive; the one Button put on it calls that row's own
            // OnJoin.
            row.SetActive(false);
            var item = row.AddComponent<RoomItemHelper>();
            row.AddComponent<Button>().onClick.AddListener(item.OnJoin);
            Under(AddButton(join.normalRoot.transform, "CreateRoomButton", join.OnCreateRoom), join.createRoom);
            Under(AddButton(join.normalRoot.transform, "QuickJoinButton", join.OnQuickJoin), join.QuickRoom);
            Under(join.normalRoot.transform, join.scrollRect, join.infoLabel);

            var create = Menu<RoomCreateController>(menus, "createRoom");
            var track = AddButton(create.transform, "TrackButton", create.OnTrackButton);
            Child(track.transform, "SelectedTrack").AddComponent<LevelButton>();
            Selector(create.gameObject, "customRaceLapCount", "LAPS");
            Under(create.OptionPlayerCount.transform, Selector(create.gameObject, "customRaceMaxPlayers", "PLAYERS"));
            var password = Child(create.transform, "Password").AddComponent<RoomPasswordController>();
            password.enableButton.onClick.AddListener(password.OnEnableButton);
            password.disableButton.onClick.AddListener(password.OnDisableButton);
            password.passwordEdit.onEndEdit.AddListener(text => password.OnEndEdit());
            Under(AddButton(create.transform, "CreateButton", create.OnCreateRoom), create.buttonText);

            var lobby = Menu<CustomRaceController>(menus, "customRaceLobby");
            // Six rows are made, the most the customRaceMaxPlayers setting in Scenes.Settings
            // offers; each row's kick and add-friend buttons go under the kickObject and
            // friendObject it already holds.
            for (int i = 0; i < 6; i++)
            {
                var player = Child(lobby.transform, "Player" + i).AddComponent<CustomRacePlayerItem>();
                player.kickButton.gameObject.AddComponent<ButtonHelper>();
                player.addFriendButton.gameObject.AddComponent<ButtonHelper>();
                Under(player.kickObject.transform, player.kickButton);
                Under(player.friendObject.transform, player.addFriendButton, player.friendIcon);
                lobby.items.Add(player);
            }
            lobby.readyButton.gameObject.AddComponent<ButtonHelper>();
            lobby.readyButton.onClick.AddListener(lobby.OnReadyButton);
            lobby.readyImgObj.AddComponent<Image>();
            Under(lobby.readyButton, lobby.readyImgObj.transform, lobby.cancleReadyImgObj.transform);
            Under(lobby.readyImgObj.transform, lobby.readyImgText);
            lobby.settingsButton.onClick.AddListener(lobby.OnSettingsButton);
            lobby.garageButton.onClick.AddListener(lobby.OnGarageButton);
            var settings = (CustomRaceSettingsButton)Wire(lobby, "customSettingsButton", "CustomRaceSettingsButton");
            Under(lobby.settingsButton, settings);
        }
    }
}
