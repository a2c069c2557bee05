/*
 * Initializes the nitro and tire-mark singletons on Awake and binds them to their scene roots on
 * every enable. While subscribed, from Awake until OnDestroy, it forwards shared cloud loads to
 * both singletons.
 */
using UnityEngine;

public class DecorateManager : MonoBehaviour
{
    public GameObject nitroRoot;
    public GameObject tireRoot;

    private void Awake()
    {
        CloudPlayerPrefs.OnLoaded += OnCloudLoad;
        Singleton<NitroManager>.Instance.OnInit();
        Singleton<TireMarkManager>.Instance.OnInit();
    }

    private void OnDestroy()
    {
        // Unsubscribing stops the static event from calling this component after it is destroyed.
        CloudPlayerPrefs.OnLoaded -= OnCloudLoad;
    }

    private void OnEnable()
    {
        Singleton<NitroManager>.Instance.InitNitros(nitroRoot);
        Singleton<TireMarkManager>.Instance.InitTireMark(tireRoot);
    }

    private void OnCloudLoad(CloudPlayerPrefs prefs)
    {
        if (prefs.IsShared)
        {
            Singleton<NitroManager>.Instance.OnCloudLoad();
            Singleton<TireMarkManager>.Instance.OnCloudLoad();
        }
    }
}
