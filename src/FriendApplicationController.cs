/*
 * Declares an empty menu controller; all behavior comes from BaseMenuController.
 */
using UnityEngine;
using CyvaVik;
using ZalreTra;
using System;
using Object = UnityEngine.Object;
using I2.Loc;

public class FriendApplicationController : BaseMenuController
{
}
