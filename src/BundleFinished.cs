/// <summary>
/// Raises BundleManager.OnFinished, if anything is subscribed, when the last state runs.
/// </summary>
public class BundleFinished : BundleBehaviorsBase
{
    public override void BundleBehaviorsRun()
    {
        if (BundleManager.OnFinished != null)
        {
            BundleManager.OnFinished();
        }
    }
}
