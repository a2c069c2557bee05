/*
 * Shows or hides redDotObject for the config with this id, on enable and whenever RedDotManager
 * reports a change to one of the config's keys; a missing config keeps it hidden.
 */
using UnityEngine;

public class RedDotTrigger : MonoBehaviour {

    public int id;
    public GameObject redDotObject;//red dot object

    RedDotConfig _redDotConfig;

    /// <summary>
    /// The config is looked up once, so id must be set before Awake. Subscribing here, not in
    /// OnEnable, means updates arrive even while the object is disabled.
    /// </summary>
    void Awake()
    {
        _redDotConfig = Singleton<RedDotManager>.Instance.GetRedDotConfigById(id);

        RedDotManager.OnUpdateRedDotKey += OnUptateRedDotKey;
    }

    void OnDestroy()
    {
        RedDotManager.OnUpdateRedDotKey -= OnUptateRedDotKey;
    }

    void OnEnable()
    {
        if (_redDotConfig != null)
        {
            redDotObject.SetActive(_redDotConfig.GetRedDotDisplayStatus());
        }
        else {
            redDotObject.SetActive(false);
        }
    }

    void OnUptateRedDotKey(RedDotKey Key,bool displayStatus) {
        if (_redDotConfig == null) return;
        if (_redDotConfig.IsContainsKey(Key)) {
            redDotObject.SetActive(_redDotConfig.GetRedDotDisplayStatus());
        }
    }
}
