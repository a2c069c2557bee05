// The in-race pause menu: opens and closes the pause (time stops), restarts or leaves the race.
using System;
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    public static event Action OnShow;
    public static event Action OnHide;
    public static event Action OnRestart;
    public static event Action OnExit;
    /// <summary>
    /// Static, so IsOpen answers for whichever instance opened the pause; OnDestroy clears it so
    /// leaving the scene never keeps it true.
    /// </summary>
    static bool _open;
    public GameObject window;

    public static bool IsOpen() { return _open; }

    public void Show()
    {
        _open = true;
        // A time scale of 0 stops physics and all scaled-time updates until Hide sets it back to
        // 1.
        Time.timeScale = 0f;
        window.SetActive(true);
        if (OnShow != null) OnShow();
    }

    public void Hide()
    {
        _open = false;
        Time.timeScale = 1f;
        window.SetActive(false);
        if (OnHide != null) OnHide();
    }

    public void Restart()
    {
        // Hide runs first so time flows again and the window closes before the restart listeners
        // and the race reset run; Exit keeps the same order before loading the main menu.
        Hide();
        if (OnRestart != null) OnRestart();
        if (Race.Instance != null) Race.Instance.ResetGame();
    }

    public void Exit()
    {
        Hide();
        if (OnExit != null) OnExit();
        MenuStateController.Initialize = true;
        UnityEngine.SceneManagement.SceneManager.LoadScene(Singleton.mainmenuScene);
    }

    void Awake() { window.SetActive(false); }

    void OnDestroy() { _open = false; }
}
