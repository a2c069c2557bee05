/*
 * Base for each state of the bundle update flow. BundleManager passes itself through OnInit, then
 * calls BundleBehaviorsRun when that state is entered. The helpers forward state changes and
 * config updates to the owner. ChangeStateCheckMemery checks free space and, while space is short,
 * shows a popup and tries again when it closes.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using SimpleJson;
using I2.Loc;

public abstract class BundleBehaviorsBase : MonoBehaviour
{
    protected BundleManager _owner;

    /// <summary>
    /// Must run before any other member, since every helper dereferences _owner.
    /// </summary>
    public void OnInit(BundleManager owner)
    {
        this._owner = owner;
    }

    protected void ChangeState(BundleState state)
    {
        this._owner.ChangeState(state);
    }

    protected IEnumerator ChangeStateDelay(BundleState state, float delay = 0.2f)
    {
        yield return new WaitForSeconds(delay);

        ChangeState(state);
    }

    /// <summary>
    /// Whichever button closes the popup, the check runs again after 0.2 seconds; the state changes
    /// only once IsEnoughSpace returns true.
    /// </summary>
    protected IEnumerator ChangeStateCheckMemery(BundleState state, float memery,float delay = 0f)
    {
        yield return new WaitForSeconds(delay);

        long freedMem = 0;
        if (PromotionUtil.Instance.IsEnoughSpace(memery, ref freedMem))
        {
            ChangeState(state);
        }
        else
        {
            // Only a shortage while entering Decompress is reported, once for each failed check.
            if (state == BundleState.Decompress)
            {
                InfocManager.Instance.InfocUpLoad(InfocType.HotUpdate, 2, 0, 0);
            }

            PopupController.Instance.ShowPlainText(ScriptLocalization.Get("NOENOUGH_MEMORY_TITLE"), ScriptLocalization.Get("NOENOUGH_MEMORY_DESC"), 
            delegate(bool ok)
            {
                this.StartCoroutine(ChangeStateCheckMemery(state, memery, 0.2f));
            }, true, true);
        }
    }

    protected void OnUpdateBundleConfigs(List<string> removeBundleKey)
    {
        this._owner.OnUpdateBundleConfigs(removeBundleKey);
    }

    protected void OnUpdateBundleConfigs(string bundleKey, JsonObject jsonObject)
    {
        this._owner.OnUpdateBundleConfigs(bundleKey, jsonObject);
    }

    protected void OnUpdateBundleConfigs()
    {
        this._owner.OnUpdateBundleConfigs();
    }

    /// <summary>
    /// each function is to be implemented by deriving classes
    /// </summary>
    public abstract void BundleBehaviorsRun();
}
