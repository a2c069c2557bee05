// Analytics table "signin": daily sign-in actions (day, action).
using System.Collections.Generic;

public class InfocSignIn : InfocBase
{
    /// <summary>
    /// Builds one row in the same order as the keys in SetInfocKeys, so sign_day gets the day and
    /// sign_action gets the action.
    /// </summary>
    public static object[] GetSignInInfocDatas(int day, int action)
    {
        return new object[] { day, action };
    }

    protected override void SetTableName()
    {
        _androidTableName = "signin";
        _iosTableName = "ios_signin";
    }

    protected override void SetInfocKeys()
    {
        _infocKeys = new List<string> { "sign_day", "sign_action" };
    }
}
