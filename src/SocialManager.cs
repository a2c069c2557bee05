/*
 * Hooks backend login, scene loads and the social TCP client so that queued social events are
 * flushed at the right moments and the player reports online when the social connection opens. A
 * successful login flushes the SocialEvents queue and subscribes to scene loads once; each later
 * load of a non-game scene flushes again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SocialManager : MonoBehaviour
{
    private static SocialManager _instance = null;
    private bool _isActionSceneLoaded;
    public static SocialManager Instance
    {
        get
        {
            return SocialManager._instance;
        }
    }

    /// <summary>
    /// Only the first instance becomes Instance, but every instance subscribes the handlers.
    /// </summary>
    void Awake()
    {
        if (null == _instance)
        {
            _instance = this;
        }

        _isActionSceneLoaded = false;
        Backend.OnLogin += OnLogin;
        CyvaVik.SocialClient.OnSocialTcpConn += OnSocialTcpConn;
        CyvaVik.SocialClient.OnInit += SocialCusMsg.OnInit;
    }

    void OnDestroy()
    {
        Backend.OnLogin -= OnLogin;
        SceneManager.sceneLoaded -= OnSceneLoaded;
        CyvaVik.SocialClient.OnSocialTcpConn -= OnSocialTcpConn;
        CyvaVik.SocialClient.OnInit -= SocialCusMsg.OnInit;
    }

    private void OnLogin(bool b)
    {
        if (b)
        {
            Singleton<SocialEvents>.Instance.DealSocialEvents();
            if (!_isActionSceneLoaded)
            {
                // _isActionSceneLoaded keeps repeated logins from adding the scene handler more
                // than once.
                SceneManager.sceneLoaded += OnSceneLoaded;
                _isActionSceneLoaded = true;
            }
        }
    }

    private void OnSocialTcpConn()
    {
        Singleton<ZalreTra.SocialPlayer>.Instance.SendOnLine();
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (!Utils.IsGameScene())
        {
            Singleton<SocialEvents>.Instance.DealSocialEvents();
        }
    }
}
