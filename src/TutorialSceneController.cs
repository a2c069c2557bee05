/*
 * Runs the tutorial scenes as one persistent singleton that listens to race, checkpoint and
 * car-reset events. In Tutorial_3 it polls each frame until the player's nitro is full, then opens
 * the beam, resets the car and pans the camera, and finally shows the jump tutorial with time
 * frozen. Reaching the last checkpoint of any Tutorial scene marks the tutorial completed and
 * fades back to the main menu.
 */
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine;
using VallaNex;
using static VallaNex.Easing;

public class TutorialSceneController : ActionBehaviour
{
    public static TutorialSceneController Instance;

    private bool boostsFilled;

    /// <summary>
    /// The first instance keeps itself across scene loads and subscribes to the static events; any
    /// later copy destroys itself, so handlers are registered only once.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            ActionHandler handler = actionHandler;
            DontDestroyOnLoad(gameObject);

            LapCheck.OnCheckpoint += OnCheckpoint;
            ArcadeCarController.OnResetToRoad += OnCarReset;
            Race.OnRaceStart += OnRaceStart;

            SceneManager.sceneLoaded += OnSceneLoaded;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        ArcadeCarController.OnResetToRoad -= OnCarReset;
        LapCheck.OnCheckpoint -= OnCheckpoint;
        Race.OnRaceStart -= OnRaceStart;

        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// Ends the persistent controller as soon as a scene whose name does not start with Tutorial
    /// loads.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (!scene.name.StartsWith("Tutorial"))
        {
            Destroy(gameObject);
        }
    }

    void OnRaceStart()
    {
        string sceneName = SceneManager.GetActiveScene().name;
        if (sceneName == "Tutorial_3")
        {
            SetTutorialText("Fill all nitro bars to continue.");
        }
    }

    public void SetTutorialText(string text)
    {
        UI.Instance.SetTutorialText(true, text);
    }

    public void HideTutorialText()
    {
        UI.Instance.SetTutorialText(false, string.Empty);
    }

    /// <summary>
    /// After Phase2 has run, a reset refills nitro and stops boosting so the player can retry the
    /// canyon jump.
    /// </summary>
    private void OnCarReset(ArcadeCarController car)
    {
        if (boostsFilled)
        {
            car.boostAmount = 1;
            car.boosting = false;
        }
    }

    private void OnCheckpoint(LapCheck lapCheck, Checkpoint checkpoint)
    {
        string sceneName = SceneManager.GetActiveScene().name;
        if (sceneName.StartsWith("Tutorial"))
        {
            List<Checkpoint> checkpoints = SceneReferences.Instance.Checkpoints;
            // Only the last entry of the scene's checkpoint list finishes the tutorial.
            if (checkpoint == checkpoints[checkpoints.Count - 1])
            {
                HideTutorialText();
                IsTutorialCompleted = true;
                MenuStateController.Initialize = true;
                LoadScene(Singleton.mainmenuScene);
            }
        }
    }

    public static bool IsTutorialCompleted
    {
        // True if any of three sources says so: the local skip flag, stars on the track with show
        // id 5, or the cloud flag; the setter writes only the cloud flag.
        get { return (PlayerPrefs.GetInt("skip_tutorial", 0) > 0 || LevelManager.Instance.GetTrackStarsByShowID(5) > 0 || CloudPlayerPrefs.Instance.GetInt("tutorial_completed", 0) > 0); }
        set { CloudPlayerPrefs.Instance.SetInt("tutorial_completed", value ? 1 : 0); }
    }

    private void Update()
    {
        string sceneName = SceneManager.GetActiveScene().name;

        // The IsOpen check keeps Phase2 from repeating once the beam reports open.
        if (sceneName == "Tutorial_3" && BeamController.Instance != null && !BeamController.Instance.IsOpen && GameManager.Instance.PlayerCar.boostAmount >= 1f)
        {
            Phase2();
        }
    }

    private void Phase2()
    {
        boostsFilled = true;
        BeamController.Instance.OpenBeam();
        GameManager.Instance.PlayerCar.ResetToCheckpoint(true);
        SetTutorialText("Use nitro to jump over the canyon!");

        // Both camera controllers are disabled so the tween below can move the camera without them
        // overriding its position.
        CameraController camera = CameraController.Instance;
        InterpolateController interpolate = Camera.main.GetComponent<InterpolateController>();
        camera.enabled = false;
        interpolate.enabled = false;

        Vector3 endPos = camera.GetTargetPos(GameManager.Instance.PlayerCar.transform);
        Vector3 startPos = interpolate.transform.position;
        interpolate.ResetPosition();
        interpolate.ResetRotation();

        Vector3 targetPos = endPos;
        // Moves the camera from its current spot to the follow position over 1.3 seconds, waits 2
        // seconds, then hands control back and waits for the camera's wake-up event.
        actionHandler.Func(camera.gameObject, null, (go, t) => 
        {
            go.transform.position = Vector3.Lerp(startPos, targetPos, t);
        }, 1.3f, EasingType.SINE_OUT).Delay(2).Func(gameObject, (go) =>
        {
            camera.enabled = true;
            interpolate.enabled = true;
            interpolate.ResetPosition();
            interpolate.ResetRotation();
            
            camera.onWakeUp += OnWakeUp;
        }, null, 0f, EasingType.LINEAR);
        
    }

    /// <summary>
    /// Unsubscribes itself so it runs once per subscription, then shows the jump tutorial and sets
    /// the time scale to zero, freezing scaled time.
    /// </summary>
    public void OnWakeUp()
    {
        CameraController.Instance.onWakeUp -= OnWakeUp;
        MenuTutorialController.Instance.ShowTutorial("TUTORIAL_JUMP");
        TutorialController.Instance.ShowTutorialManual();
        Time.timeScale = 0;
    }

    /// <summary>
    /// Hands the player car to AI control before fading to the named scene.
    /// </summary>
    void LoadScene(string scene)
    {
        GameManager.Instance.PlayerCar.SwitchToAI();
        UI.Instance.FadeToBlack(scene);
    }
}
