// One tab of a TabController bar: its index and the menu or shop page it opens; a click goes to the bar.
using UnityEngine;
using UnityEngine.UI;

public class TabButton : MonoBehaviour
{
    public MenuState menuState;
    public ShopState shopState;
    public Button button;

    [HideInInspector]
    public int index;

    public RectTransform rectTransform
    {
        get { return transform as RectTransform; }
    }

    void Awake()
    {
        if (null != button)
            button.onClick.AddListener(OnClick);
    }

    void OnDestroy()
    {
        if (null != button)
            button.onClick.RemoveListener(OnClick);
    }

    public void OnClick()
    {
        GetComponentInParent<TabController>().OnTabButton(rectTransform, index);
    }
}
