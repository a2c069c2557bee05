// Opens and closes the sub menus (toast, social notice, ...) found under this object, passing each its callback and arguments.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SubMenuStateController : MonoBehaviour
{
    public static SubMenuStateController Instance;

    /// <summary>
    /// Looked up with the controller's exact runtime type, so a subclass of a listed controller
    /// gets no state.
    /// </summary>
    static readonly Dictionary<Type, SubMenuState> Kinds = new Dictionary<Type, SubMenuState>
    {
        { typeof(PopUpTipsController), SubMenuState.TOAST },
        { typeof(SocialNoticeController), SubMenuState.SOCIAL_NOTICE },
        { typeof(FriendApplicationController), SubMenuState.FRIEND_APPLICATION },
        { typeof(FunctionOpenController), SubMenuState.FUNCTION_OPEN },
        { typeof(VersionChangeController), SubMenuState.VERSION_CHANGE },
        { typeof(UIPayActivity), SubMenuState.PAY_ACTIVITY },
        { typeof(FootBallWorldCupController), SubMenuState.FOOTBALL_WORLDCUP },
    };

    readonly Dictionary<SubMenuState, BaseMenuController> _menus = new Dictionary<SubMenuState, BaseMenuController>();

    void Awake()
    {
        Instance = this;
        // The true argument includes inactive children, which closed menus are; the first
        // controller found for a state wins and later ones are ignored.
        foreach (BaseMenuController menu in gameObject.GetComponentsInChildren<BaseMenuController>(true))
        {
            SubMenuState state;
            if (Kinds.TryGetValue(menu.GetType(), out state) && !_menus.ContainsKey(state)) _menus.Add(state, menu);
        }
    }

    void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }

    public bool CanOpen(SubMenuState state)
    {
        BaseMenuController menu;
        // Open only when the menu exists and its own object is inactive; activeSelf ignores
        // whether a parent is active.
        return _menus.TryGetValue(state, out menu) && !menu.gameObject.activeSelf;
    }

    public void OpenSubMenu(SubMenuState state)
    {
        OpenSubMenu(state, null);
    }

    public void OpenSubMenu(SubMenuState state, Action<bool> callBack, params object[] args)
    {
        BaseMenuController menu;
        if (!_menus.TryGetValue(state, out menu))
        {
            Debug.LogWarning("No sub menu for " + state);
            return;
        }
        // Toast colours of the social screens map by name onto the tip colours.
        if (state == SubMenuState.TOAST && args.Length > 0 && args[0] is Enum && !(args[0] is PopUpType))
        {
            // Enum.Parse throws ArgumentException when the name has no PopUpType member.
            args[0] = Enum.Parse(typeof(PopUpType), args[0].ToString());
        }
        // Init runs before AnimateIn so the menu has its callback and arguments when it appears;
        // CanOpen is not checked, so an open menu is initialised again.
        menu.Init(callBack, args);
        menu.AnimateIn(null);
    }

    public void CloseSubMenu(SubMenuState state)
    {
        CloseSubMenu(state, null);
    }

    public void CloseSubMenu(SubMenuState state, Action onClosed)
    {
        BaseMenuController menu;
        // onClosed always runs: it is handed to AnimateOut for an open menu, or called at once
        // when the menu is missing or already inactive, so callers can chain on it.
        if (_menus.TryGetValue(state, out menu) && menu.gameObject.activeSelf)
        {
            menu.AnimateOut(onClosed);
        }
        else if (onClosed != null)
        {
            onClosed();
        }
    }
}
