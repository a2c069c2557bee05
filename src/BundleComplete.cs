/*
 * Reports success, asks the owner to update its bundle configs, then moves to LoadBundleFiles.
 */
using SimpleJson;

public class BundleComplete : BundleBehaviorsBase
{
    public override void BundleBehaviorsRun()
    {
        OnBundlesComplete();
    }

    private void OnBundlesComplete()
    {
        InfocManager.Instance.InfocUpLoad(InfocType.HotUpdate, 0, 0, 1);
        OnUpdateBundleConfigs();
        ChangeState(BundleState.LoadBundleFiles);
    }
}
