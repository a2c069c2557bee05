/*
 * Keeps the shop's tab buttons and a ScrollSnap's pages in step. OnEnable rebuilds tabButtons from
 * active TabButton children only and renumbers them, so tab index matches page index, then clears
 * init. The next LateUpdate selects the tab for the static openState and scrolls there. Later
 * LateUpdates follow the scroll's target page once the user stops dragging.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopTabController : TabController
{
    public ScrollSnap testScroll;
    public List<GameObject> tabContent = new List<GameObject>();
    public GameObject specialOfferTab;
  

    protected override void OnEnable()
    {
        init = false;
        // This runs before children are collected, so the special-offer tab's activeSelf decides
        // whether it counts as a tab.
        specialOfferTab.SetActive(SingletonMono<ActivityManager>.Instance.IsSpecialOfferShow());
        List<TabButton> realTabs = new List<TabButton>();
        int x = 0;
        TabButton[] actual = GetComponentsInChildren<TabButton>();
        for (int i = 0; i < actual.Length; ++i)
        {
            if (actual[i].gameObject.activeSelf)
            {
                realTabs.Add(actual[i]);
                actual[i].index = x;
                ++x;
            }
        }
        tabButtons = realTabs.ToArray();
    }

    protected override void LateUpdate()
    {
        if (!init)
        {
            currentTabIndex = GetButtonIndex(openState);
            // Layout is forced first so button rects have current positions when the selection is
            // applied.
            Canvas.ForceUpdateCanvases();
            OnTabButton(tabButtons[currentTabIndex].rectTransform, currentTabIndex);
            init = true;
        }
        int index = testScroll.GetTargetPage();
        // The scroll is not followed while dragging, and target pages past the last tab are
        // ignored.
        if (index != currentTabIndex && index < tabButtons.Length && testScroll.IsDragging() == false)
        {
            Debug.Log("change stuff");
            currentTabIndex = index;
            SetSelection(tabButtons[currentTabIndex].rectTransform);
        } 
    }

    /// <summary>
    /// The first tab with the given state wins. With no match, including NONE, this returns 0.
    /// </summary>
    public int GetButtonIndex(ShopState state)
    {
        for (int x = 0; x < tabButtons.Length; ++x)
        {
            if (tabButtons[x].shopState == state)
            {
                return x;
            }
        }
        return 0;
    }

    /// <summary>
    /// The index is clamped to the tab range, so 7 with four tabs reads tab 3. A null array gives
    /// RECOMMENDED.
    /// </summary>
    public ShopState GetButtonShopState(int index)
    {
        if (tabButtons != null)
        {
            index = Mathf.Clamp(index, 0, tabButtons.Length - 1);
            return tabButtons[index].shopState;
        }
        else
        {
            return ShopState.RECOMMENDED;
        }
    }

    public override void OnTabButton(RectTransform button, int index)
    {
        currentTabIndex = index;
        testScroll.LerpToPage(index);
        SetSelection(button);
        // Only on tab 1, the first child of that content's ItemRoot is tagged with the shop as its
        // video source when it has a VideoButton. tabContent is indexed by the renumbered tab
        // index.
        if(index == 1)
        {
            GameObject go = tabContent[index];
            if(go != null)
            {
                if(go.transform.FindChild("ItemRoot") == null)
                {
                    return;
                }
                if (go.transform.FindChild("ItemRoot").GetChild(0) == null)
                {
                    return;
                }
                GameObject child = go.transform.FindChild("ItemRoot").GetChild(0).gameObject;
                if (child == null)
                {
                    return;
                }
                if (child.GetComponent<VideoButton>() == null)
                {
                    return;
                }
                child.GetComponent<VideoButton>().SetVedioFrom(vedioFromWhere.VEDIO_FROM_SHOP);   
            }
            
        }
    }

    /// <summary>
    /// Shared by all instances and read on each first LateUpdate after enable. The NONE default
    /// usually opens tab 0.
    /// </summary>
    public static ShopState openState = ShopState.NONE;
}
