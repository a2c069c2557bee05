// The mainmenu scene's time trial, leaderboards, career map and track page and daily challenge, with the main menu's
// ways into them and the career map's tile prefabs, as the editor had set them.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
    public static partial class Scenes
    {
        static void MakeCareer(MenuStateController menus)
        {
            var main = Menu<MainMenuController>(menus, "mainMenu");
            AddButton(main.transform, "CareerButton", main.OnCareerButton);
            AddButton(main.transform, "DailyChallengeButton", main.OnDailyChallengeButton).gameObject.AddComponent<DailyChallengeButton>();

            // TIME_TRIAL: the selected track with its best time, its leaderboard and the start against the track's best ghost.
            var trial = Menu<SingleRaceMenuController>(menus, "timeTrial");
            Child(trial.transform, "SelectedTrack").AddComponent<LevelButton>();
            AddButton(trial.transform, "TrackButton", trial.OnTrackButton);
            AddButton(trial.transform, "GarageButton", trial.OnGarageButton);
            AddButton(trial.transform, "LeaderboardsButton", () => MenuStateController.Instance.OpenMenu(MenuState.LEADERBOARDS));
            AddButton(trial.transform, "StartButton", () => VallaNex.SceneTransitionController.Instance.SceneTransitionIn(GameManager.TimeTrial));

            // LEADERBOARDS: eight pooled rows, the my car / all cars tabs and the world / local / friends filter.
            var board = Menu<LeaderboardController>(menus, "leaderboards");
            board.itemPrefab.SetActive(false);
            board.itemPrefab.AddComponent<RectTransform>();
            var row = board.itemPrefab.AddComponent<LeaderboardItem>();
            board.itemPrefab.AddComponent<Button>().onClick.AddListener(row.Click);
            foreach (var tab in new[] { "My car", "All cars" })
            {
                int index = board.topBar.childCount;
                var button = AddButton(board.topBar, tab, () => board.SelectTab(index));
                button.gameObject.AddComponent<TMPro.TextMeshProUGUI>().text = tab;
                button.gameObject.AddComponent<ButtonHelper>();
            }
            var filter = (MyDropDown)Wire(board, "dropDownFilter", "MyDropDown");
            filter.gameObject.AddComponent<Button>().onClick.AddListener(filter.OnClick);
            filter.dropDownPanel.SetActive(false);
            UnityEngine.Object.DestroyImmediate(filter.dropDownItemPrefab);
            filter.dropDownItemPrefab = (GameObject)Resources.Load("DropDownItem");
            AddButton(board.transform, "TrackButton", board.OnTrackButton);

            // CAREER: seasons of six track tiles from the tile prefabs, on a scrolled content.
            var career = Menu<CareerMenuController>(menus, "careerMenu");
            career.content.AddComponent<RectTransform>();
            career.levelPrefab = (GameObject)Resources.Load("CareerButton");
            career.comingSoonPrefab = (GameObject)Resources.Load("CareerComingSoon");
            career.seaonBarPrefab = (GameObject)Resources.Load("CareerSeasonBar");
            career.seaonPrefab = (GameObject)Resources.Load("CareerSeason");
            career.multiplayerPromptPrefab = (GameObject)Resources.Load("CareerMultiplayerPrompt");

            // CAREER_PAGE: the track's tile, its three crown ghost times, the medal rewards and the race.
            var page = Menu<CareerPageMenuController>(menus, "careerPage");
            Stars(((CareerButton)Wire(page, "careerButton", "CareerButton")).starRoot);
            for (int i = 1; i <= 3; i++) page.ghostTimes.Add(Child(page.transform, "GhostTime" + i).AddComponent<TMPro.TextMeshProUGUI>());
            // One reward a medal (six), the last one the boss track's; the five special chests' values on medals 2 to 6.
            for (int i = 1; i <= 7; i++)
            {
                var item = Child(page.transform, "Reward" + i).AddComponent<CareerRewardItem>();
                page.rewardItems.Add(item);
                if (i >= 2 && i <= 6) page.rewardTexts.Add(Child(item.transform, "Value").AddComponent<TMPro.TextMeshProUGUI>());
            }
            AddButton(page.transform, "RaceButton", page.OnRaceButton);
            AddButton(page.transform, "GarageButton", page.OnGarageButton);

            // DAILY_CHALLENGE: the challenge's own track (not the selected one) and its start.
            var daily = Menu<DailyChallengeMenuController>(menus, "dailyChallenge");
            ((LevelButton)Wire(daily, "levelButton", "LevelButton")).ShowSelectedLevel = false;
            AddButton(daily.transform, "StartRaceButton", daily.StartRaceButton);
        }

        static void Stars(Transform root)
        {
            for (int i = 1; i <= 3; i++) Child(root, "Star" + i).AddComponent<Image>();
        }

        static GameObject Asset(string name, params Type[] types)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.AddComponent<RectTransform>();
            foreach (var t in types) go.AddComponent(t);
            return go;
        }

        /// <summary>The career map's and the leaderboard filter's prefabs (Resources paths), built inactive as assets: their clones start active.</summary>
        public static UnityEngine.Object CareerPrefab(string kind)
        {
            switch (kind)
            {
                case "CareerButton":
                    {
                        var tile = Asset(kind, typeof(Button), typeof(CareerButton));
                        var button = tile.GetComponent<CareerButton>();
                        tile.GetComponent<Button>().onClick.AddListener(button.OnClick);
                        Stars(button.starRoot);
                        return tile;
                    }
                case "CareerComingSoon": return Asset(kind, typeof(CareerButton));
                case "CareerSeasonBar":
                    {
                        var bar = Asset(kind);
                        Child(bar.transform, "Stats").AddComponent<CareerStats>();
                        return bar;
                    }
                case "CareerSeason":
                    {
                        var season = Asset(kind);
                        Child(season.transform, "CareerButtons").AddComponent<RectTransform>();
                        return season;
                    }
                case "CareerMultiplayerPrompt": return Asset(kind, typeof(Button));
                case "DropDownItem": return Asset(kind, typeof(DropDownMenuItem));
                default: return null;
            }
        }
    }
}
