// The mainmenu scene's ways into a race: the bottom tab bar, SINGLE, SINGLE_RACE and TRACK_SELECT, as the editor had set them.
using UnityEngine;

namespace GamePlayer
{
    public static partial class Scenes
    {
        static void MakeRaceMenus(MenuStateController menus)
        {
            var tabs = (MenuTabController)Field(menus, "tabController");
            foreach (var state in new[] { MenuState.MAINMENU, MenuState.SINGLE, MenuState.MULTI, MenuState.SHOP, MenuState.CLAN_MENU })
                Child(tabs.transform, state.ToString()).AddComponent<TabButton>().menuState = state;

            var single = Menu<SingleplayerMenuController>(menus, "singleMenu");
            AddButton(single.transform, "TimeTrialButton", single.OnTimeTrialButton);
            AddButton(single.transform, "SingleRaceButton", single.OnSingleRaceButton);
            AddButton(single.transform, "CareerButton", single.OnCareerButton);

            var race = Menu<SingleRaceMenuController>(menus, "singleRace");
            Child(race.transform, "SelectedTrack").AddComponent<LevelButton>();
            AddButton(race.transform, "TrackButton", race.OnTrackButton);
            AddButton(race.transform, "GarageButton", race.OnGarageButton);
            AddButton(race.transform, "SettingsButton", race.OnSettingsButton);
            AddButton(race.transform, "StartRaceButton", race.OnStartRaceButton);

            // A button a track, each calling LevelManager.SetSelectSceneConfig with its scene and going back.
            var tracks = ObjectOf(Field(menus, "trackSelect")).transform;
            // One button is made per track, in the order of LevelManager.Instance.scenes when the
            // scene is made; a hidden level gets none, and a track added later gets no button.
            foreach (SceneConfig scene in LevelManager.Instance.scenes)
            {
                if (scene.hiddenLevel) continue;
                string name = scene.sceneName;
                var button = AddButton(tracks, name, () =>
                {
                    LevelManager.Instance.SetSelectSceneConfig(name);
                    MenuStateController.Instance.PreviousMenu();
                });
                Child(button.transform, "Label").AddComponent<UnityEngine.UI.Text>().text = scene.friendlyName;
            }
        }
    }
}
