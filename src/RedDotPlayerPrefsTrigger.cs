/*
 * Each time it is enabled, shows obj only if the PlayerPrefs int under playerPrefsKey is 0 (a
 * missing key reads 0); unset fields skip this.
 */
using UnityEngine;

public class RedDotPlayerPrefsTrigger : MonoBehaviour {

    public string playerPrefsKey;
    public RedDotKey redDotKey;
    public GameObject obj;

    private void OnEnable()
    {
        if (string.IsNullOrEmpty(playerPrefsKey) || redDotKey == RedDotKey.None || obj == null) return;
        obj.gameObject.SetActive(PlayerPrefs.GetInt(playerPrefsKey) == 0);
    }
}
