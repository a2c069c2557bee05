// Race HUD: on-screen controls and their feedback, the player's lap, place and time, nitro meter, tutorial text, results and the way back to the menu.
using System;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI : MonoBehaviour
{
    public static UI Instance;

    public CanvasGroup hud;
    // Control panel; carries ButtonSettingsController.
    public CanvasGroup buttons;
    public UIBoostHelper boostHelper;
    public ResultsMulti ResultsMulti;
    public TextMeshProUGUI Position;
    public TextMeshProUGUI Lap;
    public TextMeshProUGUI RaceTime;

    // Screen y dividing the steering touch area from the boost area.
    public float buttonBorder = 200f;
    public Image leftButton;
    public Image rightButton;
    public Image leftBoostButton;
    public Image rightBoostButton;
    public Color pressedColor = new Color(1f, 1f, 1f, 1f);
    public Color releasedColor = new Color(1f, 1f, 1f, 0.5f);

    public Button restartButton;
    public GameObject resultsRoot;
    public Button continueButton;
    public Text results;
    public GameObject tutorialRoot;
    public TextMeshProUGUI tutorialText;
    public CanvasGroup fade;
    public float fadeTime = 0.5f;

    [HideInInspector]
    public bool CanShowResults;

    public event Action OnTurnLeft;
    public event Action OnTurnRight;

    private bool leftPressed;
    private bool rightPressed;
    private bool resultsShown;
    private bool leaving;

    void Awake()
    {
        Instance = this;
        restartButton.onClick.AddListener(OnRestartButton);
        continueButton.onClick.AddListener(OnContinueButton);
        resultsRoot.SetActive(false);
        tutorialRoot.SetActive(false);
        fade.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    void Update()
    {
        UpdateHud();
        // Results open once the finish animations allow it (RaceIntro sets the flag).
        if (CanShowResults && !resultsShown)
        {
            resultsShown = true;
            results.text = ResultsMulti.Standings();
            resultsRoot.SetActive(true);
        }
    }

    /// <summary>
    /// The player's lap, place (finished racers first by time, then by how far round they are) and
    /// race time.
    /// </summary>
    void UpdateHud()
    {
        GameManager game = GameManager.Instance;
        if (game == null || game.PlayerCar == null || Race.Instance == null)
        {
            return;
        }
        ArcadeCarController me = game.PlayerCar;
        int laps = game.Settings.LapCount;
        Lap.text = ScriptLocalization.Get("LAP") + " " + Mathf.Clamp(me.lapCheck.CurrentLap + 1, 1, laps) + "/" + laps;
        int place = 1;
        if (me.player.IsFinished)
        {
            place = me.player.Placement + 1;
        }
        else
        {
            foreach (ArcadeCarController car in game.Cars)
            {
                if (car != null && car != me && (car.player.IsFinished || car.GetRaceProgress() > me.GetRaceProgress()))
                {
                    place++;
                }
            }
        }
        Position.text = place + "/" + game.Cars.Count;
        RaceTime.text = Utils.HumanTime(me.player.IsFinished ? me.player.TotalTime : Race.Instance.ProcessTimer, true, false);
    }

    /// <summary>
    /// True when there is no network; then, if show is set, the message is shown in a popup.
    /// </summary>
    public static bool CheckNetErrorAndShow(bool show, string header, string text)
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            return false;
        }
        if (show)
        {
            PopupController.Instance.ShowPlainText(header, text);
        }
        return true;
    }

    public void EnableHUD(bool enable, float time)
    {
        Fade(hud, enable, time);
    }

    public void EnableButtons(bool enable, float time)
    {
        Fade(buttons, enable, time);
    }

    /// <summary>
    /// Lights the pressed control areas; pressing a steering side raises OnTurnLeft/OnTurnRight.
    /// </summary>
    public void SetButtons(bool left, bool right, bool leftBoost, bool rightBoost)
    {
        leftButton.color = left ? pressedColor : releasedColor;
        rightButton.color = right ? pressedColor : releasedColor;
        leftBoostButton.color = leftBoost ? pressedColor : releasedColor;
        rightBoostButton.color = rightBoost ? pressedColor : releasedColor;
        if (left && !leftPressed && OnTurnLeft != null)
        {
            OnTurnLeft();
        }
        if (right && !rightPressed && OnTurnRight != null)
        {
            OnTurnRight();
        }
        leftPressed = left;
        rightPressed = right;
    }

    public void SetTutorialText(bool show, string text)
    {
        tutorialRoot.SetActive(show);
        tutorialText.text = text;
    }

    /// <summary>
    /// Fades the screen to black, then loads the scene; runs in unscaled time since the race may be
    /// paused.
    /// </summary>
    public void FadeToBlack(string scene)
    {
        fade.gameObject.SetActive(true);
        fade.alpha = 0f;
        fade.blocksRaycasts = true;
        fade.DOFade(1f, fadeTime).SetUpdate(true).OnComplete(() =>
        {
            Time.timeScale = 1f;
            SceneManager.LoadScene(scene);
        });
    }

    /// <summary>
    /// Leaves the race for the main menu; a finished race makes the menu open the rewards.
    /// </summary>
    public void OnContinueButton()
    {
        if (leaving)
        {
            return;
        }
        leaving = true;
        if (Race.Instance != null && Race.Instance.RaceState == Race.State.FINISHED)
        {
            CloudPlayerPrefs.Instance.SetInt("raceCompleted", 1);
        }
        MenuStateController.Initialize = true;
        FadeToBlack(Singleton.mainmenuScene);
    }

    public void OnRestartButton()
    {
        Race.Instance.ResetGame();
    }

    private static void Fade(CanvasGroup group, bool enable, float time)
    {
        group.blocksRaycasts = enable;
        group.DOFade(enable ? 1f : 0f, time).SetUpdate(true);
    }
}
