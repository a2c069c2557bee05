// Stand-in for the TP2 anti-cheat SDK: no device, nothing is sent; the login report is logged.
public class Tp2Sdk
{
    public static void Tp2UserLogin(int accountType, int worldId, string openId, string roleId)
    {
        UnityEngine.Debug.Log("[Tp2Sdk] Tp2UserLogin accountType=" + accountType + " worldId=" + worldId + " openId=" + openId + " roleId=" + roleId);
    }
}
