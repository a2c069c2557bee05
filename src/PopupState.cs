/*
 * Popup kinds; NONE is 0 and the rest count up from 1.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public enum PopupState
{
    NONE = 0,
    PAY_ACTIVITY,
    SOCIAL_APPLICATION,
    SOCIAL_NOTICE,
    PopUp_Tips,
}
