// Stand-in for the maker's GDPR SDK helper: not an enforced country; the player's choices are kept in PlayerPrefs.
public static class CMPGDPRUtilsHelp
{
    const string AdStayInformedKey = "CMPGDPR_AdStayInformed";
    const string PolicyUpdatesKey = "CMPGDPR_PolicyUpdates";

    public static bool checkIsGDPREnforcedCountry()
    {
        return false;
    }

    public static bool checkIfGDPRAgreedPolicyUpdates()
    {
        return UnityEngine.PlayerPrefs.GetInt(PolicyUpdatesKey, 0) == 1;
    }

    public static bool checkIfGDPRAgreedAdStayInformed()
    {
        return UnityEngine.PlayerPrefs.GetInt(AdStayInformedKey, 0) == 1;
    }

    public static void setGDPRAgreedAdStayInformed(bool agreed)
    {
        UnityEngine.Debug.Log("[CMPGDPR] setGDPRAgreedAdStayInformed " + agreed);
        UnityEngine.PlayerPrefs.SetInt(AdStayInformedKey, agreed ? 1 : 0);
    }
}
