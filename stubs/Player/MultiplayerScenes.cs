// The multiplayer menus of the mainmenu scene (MULTI with its league pages, MATCHMAKING's waiting view,
// TOP_PLAYERS and LEAGUES, the league panels of the rewards) and the init scene's matchmaking data, as the
// editor had set them.
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
    public static partial class Scenes
    {
        /// <summary>The matchmaking wait table (the estimate the waiting view plays by rank).</summary>
        static void MakeMultiplayerData(GameObject managers)
        {
            var wait = ScriptableObject.CreateInstance<MatchingTimeDataList>();
            wait.dataList.Add(new MatchingTimeData { id = 1, matchMin = 0, matchMax = int.MaxValue, timeMin = 5, timeMax = 10 });
            managers.GetComponent<LocalDataManager>().matchingTimeDataList = wait;
        }

        static void MakeMultiplayer(MenuStateController menus)
        {
            var multi = Menu<MultiplayerMenuController>(menus, "multiMenu");
            // The league pages: the league shown, paged with the arrows.
            var page = Child(multi.leagueRoot.transform, "LeaguePage").AddComponent<LeagueHeaderController>();
            page.manualUpdate = true;
            multi.leagueItems.Add(page);
            AddButton(multi.leagueRoot.transform, "PreviousLeagueButton", multi.OnPreviousLeague);
            AddButton(multi.leagueRoot.transform, "NextLeagueButton", multi.OnNextLeague);
            AddButton(multi.transform, "FindMatchButton", multi.OnFindMatchButton);
            AddButton(multi.transform, "CustomButton", multi.OnCustomButton);
            AddButton(multi.transform, "TopPlayersButton", multi.OnLeaderboardsButton);
            AddButton(multi.transform, "LeaguesButton", multi.OnLeagueInfo);
            AddButton(multi.transform, "GarageButton", multi.OnGarageButton);

            var matchmaking = Menu<MatchMakingController>(menus, "matchmaking");
            for (int i = 0; i < 4; i++) matchmaking.playersIcon.Add(Child(matchmaking.pointParent.transform, "PlayerIcon" + i));
            matchmaking.pointer.AddComponent<CanvasGroup>();
            // The track card the map roll instantiates under mapParent.
            var card = (CareerShow)Wire(matchmaking, "careerShow", "CareerShow");
            card.matchMakingController = matchmaking;
            card.gameObject.SetActive(false);
            Under(matchmaking.wheelRoot.transform, matchmaking.waitWheel);

            // TOP_PLAYERS and LEAGUES: every league, a header each.
            foreach (var view in new[] { "topPlayers", "leagueView" })
                Menu<LeagueViewController>(menus, view).leagueListPrefab = Resources.Load<GameObject>("LeagueHeader");

            var rewards = menus.rewardsController;
            rewards.leagueRoot.AddComponent<LeagueUpController>();
            var progress = rewards.leagueProgressRoot;
            progress.SetActive(false);
            progress.AddComponent<RectTransform>();
            progress.AddComponent<VallaNex.ActionHandler>();
            progress.AddComponent<LeagueProgressController>();
        }
    }
}
