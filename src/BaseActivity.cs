/*
 * Base for server-driven activities: subclasses set their cache fields, parse JSON and may handle
 * store purchase responses.
 */
using UnityEngine.Purchasing;
using SimpleJson;
public abstract class BaseActivity
{
    public int                              id = 0;
    public string                           cacheKey = string.Empty;
    public ActivityType                     type = 0;
    public bool                             isNeedCache = false;
    public bool                             isRewardSate = false;

    protected BaseActivity()
    {
        // Runs the subclass override from the base constructor. Field initializers of both classes
        // have already run, so they do not undo what it sets, but any subclass constructor body
        // runs after it.
        SetActivityCacheInfo();
    }

    public virtual bool IsCanDealPurchase(Product product)
    {
        return false;
    }

    public virtual void OnPurchaseWithResponse(Product product, bool success,JsonObject json)
    {

    }
    


    protected void OnEventReward(int id)
    {
        SingletonMono<ActivityManager>.Instance.OnCallReward(id);
    }

    protected abstract void SetActivityCacheInfo();


    public abstract void Parse(JsonObject jsonObject);

    public abstract void Release();

}
