/*
 * Shows a short colored text toast that closes itself after a delay. Init takes the callback, a
 * PopUpType in args[0], the text in args[1] and an optional float delay in args[2]. Enabling the
 * object starts a timer coroutine that waits, calls the callback with true, and closes the TOAST
 * submenu. The delay is read when the coroutine starts, so Init must run before the object is
 * enabled for its delay to apply.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public enum PopUpType
{
    None,
    Red,
    Yellow,
    Green,
    Write
}

public class PopUpTipsController : BaseMenuController
{
    public Color redColor;          //红色文本
    public Color yellowColor;	    //黄色文本
    public Color greenColor;	    //绿色文本
    public Color writeColor;	    //白色文本

    public Text popUpText;
    Coroutine _autoClose;

    private float _autoCloseTime = 1.5f;
    private System.Action<bool> _callBack;

    public override void Init(System.Action<bool> callBack, params object[] args)
    {
        _callBack = callBack;
        // args[0] must hold a boxed PopUpType, or this cast throws.
        PopUpType type = (PopUpType)args[0];
        if (type == PopUpType.Red)
        {
            popUpText.color = redColor;
        }
        else if (type == PopUpType.Yellow)
        {
            popUpText.color = yellowColor;
        }
        else if (type == PopUpType.Green)
        {
            popUpText.color = greenColor;
        }
        else if (type == PopUpType.Write)
        {
            popUpText.color = writeColor;
        }
        else
        {
            // None and any value outside the enum fall back to the white color.
            popUpText.color = writeColor;
        }

        popUpText.text = (string)args[1];
        if (args.Length >= 3)
        {
            // Unboxing needs an exact boxed float, so passing 2 or 2.0 (int or double) throws
            // InvalidCastException; pass 2f.
            _autoCloseTime = (float)args[2];
        }
        else
        {
            // Reset so a custom delay from an earlier Init does not carry into a later toast.
            _autoCloseTime = 1.5f;
        }
    } 

    /// <summary>
    /// Only one close timer runs at a time; disabling cancels a pending timer so the next enable
    /// starts a fresh one.
    /// </summary>
    private void OnEnable()
    {
        if (_autoClose != null)
            return;
        _autoClose = StartCoroutine(AutoClose());
    }

    private void OnDisable()
    {
        if (_autoClose != null)
        {
            StopCoroutine(_autoClose);
            _autoClose = null;
        }
    }

    private IEnumerator AutoClose()
    {
        yield return new WaitForSeconds(_autoCloseTime);
        // Cleared before closing, so if the close disables this object, OnDisable finds no handle
        // to stop.
        _autoClose = null;
        if (_callBack != null)
        {
            _callBack(true);
        }
        SubMenuStateController.Instance.CloseSubMenu(SubMenuState.TOAST);
    }

}
