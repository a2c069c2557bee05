/*
 * Declares a FriendScrollBase subclass that adds nothing, so it behaves exactly like its base.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class FriendScrollTogether : FriendScrollBase
{
}
