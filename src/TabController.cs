// Base of the tab bars: keeps the tab buttons and the current tab, and moves the selection marker to the chosen tab.
using UnityEngine;

public class TabController : MonoBehaviour
{
    public TabButton[] tabButtons;
    public RectTransform selection;

    [HideInInspector]
    public int currentTabIndex;
    [HideInInspector]
    public bool init;

    /// <summary>
    /// Numbers the tabs in order; the first LateUpdate then selects currentTabIndex.
    /// </summary>
    protected virtual void OnEnable()
    {
        init = false;
        if (tabButtons == null || tabButtons.Length == 0)
        {
            tabButtons = GetComponentsInChildren<TabButton>();
        }
        for (int i = 0; i < tabButtons.Length; i++)
        {
            tabButtons[i].index = i;
        }
    }

    protected virtual void LateUpdate()
    {
        if (!init)
        {
            SelectTabButton(currentTabIndex);
            init = true;
        }
    }

    /// <summary>
    /// A click on a tab; subclasses open the tab's page.
    /// </summary>
    public virtual void OnTabButton(RectTransform button, int index)
    {
        currentTabIndex = index;
        SetSelection(button);
    }

    /// <summary>
    /// Marks a tab as current without opening anything, e.g. when a menu was opened elsewhere.
    /// </summary>
    public void SelectTabButton(int index)
    {
        if (tabButtons == null || index < 0 || index >= tabButtons.Length)
        {
            return;
        }
        currentTabIndex = index;
        SetSelection(tabButtons[index].rectTransform);
    }

    public void SetSelection(RectTransform button)
    {
        if (button == null)
        {
            return;
        }
        Vector3 position = selection.position;
        selection.position = new Vector3(button.position.x, position.y, position.z);
    }
}
