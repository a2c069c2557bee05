/// <summary>
/// Resets chest state whenever the menu is enabled, starts the rewards flow with the static
/// openState (Race unless changed elsewhere), and writes cached data when needed; the back button
/// is ignored while rewards play.
/// </summary>
public class RaceRewardsMenuController : BaseMenuController
{
	public RaceRewardsController rewardsController;

	public static RewardState openState = RewardState.Race;

	public void OnEnable()
	{
		ChestHelper.ResetChests();
		rewardsController.StartRewards(openState);
		if (Singleton<NetCacheDataManager>.Instance.isNeedWrite())
		{
			Singleton<NetCacheDataManager>.Instance.writeJson(false, "RaceRewardsMenuController");
		}
	}

	public override void OnBackButton()
	{
	}
}
