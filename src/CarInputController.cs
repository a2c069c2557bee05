/*
 * Turns touches, keys or a gamepad into steering and boost requests on ArcadeCarController each
 * frame. Update calls UpdateCarInput. For non-local cars, it first switches control to AI when the
 * multiplayer link is offline, and back to the starting control type when it is online. For the
 * local car outside the pause menu, it rebuilds the input list through UpdateInput and applies it.
 * The control type settled in Start is remembered and restored on race reset for the player car,
 * and UpdateInput reports the held steering and boost zones to the UI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CarInputController : MonoBehaviour
{
    public enum InputType
    {
        None,
        Left,
        Right,
        Boost
    }

    /// <summary>
    /// One input event: which zone or key, and whether it began or ended this frame.
    /// </summary>
    public struct MyInput
    {
        public InputType inputType;

        public bool keyDown;

        public bool keyUp;

        public MyInput(InputType type, bool down, bool up)
        {
            inputType = type;
            keyDown = down;
            keyUp = up;
        }
    }

    public KeyCode throttle;

    public KeyCode keyLeft;

    public KeyCode keyRight;

    public KeyCode boostKey;

    public ControlType controlType;

    /// <summary>
    /// Control type after Start's adjustments; Reset and the online check return to it.
    /// </summary>
    [System.NonSerialized]
    public ControlType startingControlType;

    public AnimationCurve AISteeringCurve;

    [Range(0f, 1f)]
    public float AIBoostThreshold = 0.5f;

    [Range(0f, 50f)]
    public int MinSplineOffset = 7;

    [Range(0f, 50f)]
    public int MaxSplineOffset = 25;

    [Range(0f, 1f)]
    public float SplineDirectionScalar;

    [Range(0f, 1f)]
    public float difficulty = 0.4f;

    private Vector3 splinePositionOffset = new Vector3(new System.Random().Next(-6, 6), 0f, new System.Random().Next(0, 6));

    private float botDifficultyModifier = 25f;

    public float minOffsetModifier = 0.8f;

    public float maxOffsetModifier = 1.5f;

    public float velocityMagnitudeModifier = 1f;

    private bool useBoostPoints;

    private float steeringSpeed = 50f;

    private float botBoostTimer;

    public bool canControllerBoost = true;

    /// <summary>
    /// Read once in Start from the swapButtons setting; when it is On, the steering and boost zones
    /// trade places above and below the button border.
    /// </summary>
    private bool isSwappedButtons;

    /// <summary>
    /// Cleared and refilled on every UpdateInput call; it starts with room for eight entries.
    /// </summary>
    private List<MyInput> input = new List<MyInput>(8);

    private ArcadeCarController carController;

    private float steeringTo;

    private float steering;

    private float steeringReaction;

    public MultiplayerCar multiplayerCar;

    private float boostActivateTimer;

    private bool touchLeft;

    private bool touchRight;

    private bool touchBoost;

    private float steeringLerp;

    private void Start()
    {
        carController = GetComponent<ArcadeCarController>();
        multiplayerCar = GetComponent<MultiplayerCar>();
        // With GameConfig.DevelopOption set, the player car's control type follows the
        // touch/keyboard mode selector instead of the serialized value.
        if (GameConfig.DevelopOption && carController.IsPlayer())
        {
            controlType = (CtrlModeSelect.isTouch ? ControlType.Touch : ControlType.Keyboard);
        }
        isSwappedButtons = (SettingsManager.Instance.GetStringByName("swapButtons") == "On");
        startingControlType = controlType;
        // Subscribed here and removed in OnDestroy, so a destroyed car receives no reset
        // callbacks.
        Race.OnResetGame += Reset;
    }

    private void OnDestroy()
    {
        Race.OnResetGame -= Reset;
    }

    public void Reset()
    {
        // Only the player car reverts; other cars keep any type set by the online check.
        if (carController.IsPlayer())
        {
            controlType = startingControlType;
        }
    }

    public void UpdateInput()
    {
        input.Clear();
        bool leftPressed = false;
        bool rightPressed = false;
        bool leftBoostPressed = false;
        bool rightBoostPressed = false;
        if (controlType == ControlType.Touch && Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.touches[i];
                // Touches over UI elements, as well as cancelled or ended touches, are ignored;
                // each remaining touch adds one input.
                if (!EventSystem.current.IsPointerOverGameObject(touch.fingerId) && touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended)
                {
                    bool keyDown = touch.phase == TouchPhase.Began;
                    bool keyUp = touch.phase == TouchPhase.Ended;
                    bool isSteering;
                    // Unswapped, touches at or below buttonBorder steer and the rest boost;
                    // swapped, touches at or above it steer. For example, unswapped with a border
                    // of 300, a touch at y 120 on the left half steers left, and one at y 500
                    // boosts.
                    if (!isSwappedButtons && touch.position.y <= UI.Instance.buttonBorder)
                    {
                        isSteering = true;
                    }
                    else
                    {
                        isSteering = isSwappedButtons && touch.position.y >= UI.Instance.buttonBorder;
                    }
                    if (isSteering)
                    {
                        // Left and right are split at the horizontal midpoint of the screen.
                        if (touch.position.x < Screen.width / 2f)
                        {
                            input.Add(new MyInput(InputType.Left, keyDown, keyUp));
                            leftPressed = true;
                        }
                        else
                        {
                            input.Add(new MyInput(InputType.Right, keyDown, keyUp));
                            rightPressed = true;
                        }
                    }
                    else if (canControllerBoost)
                    {
                        // Boost touches count only when boosting is enabled; the touch's side only
                        // chooses which UI boost button lights up.
                        input.Add(new MyInput(InputType.Boost, keyDown, keyUp));
                        if (touch.position.x < Screen.width / 2f)
                        {
                            leftBoostPressed = true;
                        }
                        else
                        {
                            rightBoostPressed = true;
                        }
                    }
                }
            }
        }
        else if (controlType == ControlType.Keyboard)
        {
            // Steering keys add an input while held and again on the release frame.
            if (Input.GetKey(keyLeft) || Input.GetKeyUp(keyLeft))
            {
                bool keyDown2 = Input.GetKeyDown(keyLeft);
                bool keyUp2 = Input.GetKeyUp(keyLeft);
                input.Add(new MyInput(InputType.Left, keyDown2, keyUp2));
                leftPressed = true;
            }
            if (Input.GetKey(keyRight) || Input.GetKeyUp(keyRight))
            {
                bool keyDown3 = Input.GetKeyDown(keyRight);
                bool keyUp3 = Input.GetKeyUp(keyRight);
                input.Add(new MyInput(InputType.Right, keyDown3, keyUp3));
                rightPressed = true;
            }
            // Boost reacts only on press and release frames, not while held, and both UI boost
            // buttons light up.
            if ((Input.GetKeyDown(boostKey) || Input.GetKeyUp(boostKey)) && canControllerBoost)
            {
                bool keyDown4 = Input.GetKeyDown(boostKey);
                bool keyUp4 = Input.GetKeyUp(boostKey);
                input.Add(new MyInput(InputType.Boost, keyDown4, keyUp4));
                leftBoostPressed = true;
                rightBoostPressed = true;
            }
        }
        if (carController.IsPlayer())
        {
            UI.Instance.SetButtons(leftPressed, rightPressed, leftBoostPressed, rightBoostPressed);
        }
    }

    private void UpdateCarInput()
    {
        if (!carController.IsLocal())
        {
            if (!multiplayerCar.IsOnline)
            {
                if (controlType != ControlType.AI)
                {
                    Debug.Log("Car offline, set to AI from " + controlType);
                    controlType = ControlType.AI;
                }
            }
            else if (controlType != startingControlType)
            {
                Debug.Log("Revert control type back to " + startingControlType);
                controlType = startingControlType;
            }
        }
        // Input is applied only for the local car, and not while paused.
        if (PauseMenu.IsOpen() || !carController.IsLocal())
        {
            return;
        }
        // Pressing gamepad button 0 switches to gamepad control, and the same press also starts a
        // boost below.
        if (Input.GetKeyDown(KeyCode.Joystick1Button0))
        {
            controlType = ControlType.Gamepad;
        }
        if (controlType == ControlType.Touch || controlType == ControlType.Keyboard)
        {
            // Steering is reset every frame, so releasing every input centres it.
            carController.steeringInput = 0f;
            UpdateInput();
            int count = input.Count;
            for (int i = 0; i < count; i++)
            {
                // The first steering input in list order wins, and later ones are ignored once
                // steering is ±1; for example, left then right held gives -1.
                if (Mathf.Abs(carController.steeringInput) < 0.1f)
                {
                    if (input[i].inputType == InputType.Left)
                    {
                        carController.steeringInput = -1f;
                    }
                    else if (input[i].inputType == InputType.Right)
                    {
                        carController.steeringInput = 1f;
                    }
                }
                bool boostAllowed = true;
                // Boost is blocked before the race reaches STARTED; with no Race instance it is
                // always allowed.
                if (null != Race.Instance && Race.Instance.RaceState < Race.State.STARTED)
                {
                    boostAllowed = false;
                }
                // Each boost input in the list calls StartBoost once.
                if (boostAllowed && input[i].inputType == InputType.Boost)
                {
                    carController.StartBoost();
                }
            }
        }
        if (controlType == ControlType.Gamepad)
        {
            // Gamepad steering uses the Horizontal axis directly, from -1 to 1.
            carController.steeringInput = Input.GetAxis("Horizontal");
            if (Input.GetKeyDown(KeyCode.Joystick1Button0))
            {
                carController.StartBoost();
            }
        }
    }

    private void Update()
    {
        UpdateCarInput();
    }
}
