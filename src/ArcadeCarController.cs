// Arcade car physics: drives forward on its own, steers from steeringInput, drifts in hard turns and boosts on nitro; follows the road spline.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One car in a race. FixedUpdate moves it along its own forward axis at _speed, and KeepOnRoad
/// then holds it within the road's width.
/// </summary>
public class ArcadeCarController : MonoBehaviour
{
    /// <summary>
    /// GHOST cars skip all engine, drift and boost logic in FixedUpdate; every other type is
    /// driven.
    /// </summary>
    public enum CarType
    {
        PLAYER,
        AI,
        ONLINE,
        GHOST
    }

    public class TrackParameters
    {
        /// <summary>
        /// Four TrackData slots handed out by GetTrackParameters; this class never fills them.
        /// </summary>
        public TrackData[] trackDatas = new TrackData[4];
    }

    /// <summary>
    /// Static, so a listener hears every car that is reset, not one car.
    /// </summary>
    public static event Action<ArcadeCarController> OnResetToRoad;
    public event Action OnBoostStart;
    public event Action<float> OnLand;

    public CarType carType;
    public MyPlayer player;
    public CarAIController aiController;
    public CarInputController input;
    public MultiplayerCar multiplayerCar;
    public LapCheck lapCheck;
    public Rigidbody carRigidBody;
    public CarSoundController carSounds;
    public MeshRenderer[] carRenderers;
    public Transform model;
    public Transform interpolateRoot;
    public string textureName;
    public List<TireController> tires = new List<TireController>();
    public List<TireMarkGenerator> TireMarkGenerators = new List<TireMarkGenerator>();

    /// <summary>
    /// Base values. Once a racer with upgrades is set, ApplyUpgrades overwrites maxSpeed and
    /// acceleration with 30 and 12 times the upgrade factors, so changing these defaults does not
    /// change upgraded cars. For example, normalMaxSpeed 1.2 gives 36.
    /// </summary>
    public float maxSpeed = 30f;
    public float acceleration = 12f;
    public float turnSpeed = 110f;
    /// <summary>
    /// A multiplier on the speed limit while boosting: 30 × 1.35 = 40.5.
    /// </summary>
    public float boostSpeed = 1.35f;
    public float boostTime = 2f;
    public float steeringInput;
    /// <summary>
    /// Nitro charge from 0 to 1. Drifting fills it, and StartBoost needs it full and spends all of
    /// it.
    /// </summary>
    public float boostAmount;
    public bool boosting;
    /// <summary>
    /// Any positive value ends a running boost on the next physics step and is then reset to 0.
    /// </summary>
    public int stopBoost;
    public bool engineRunning;
    public bool isSleeping;
    /// <summary>
    /// Starting point for the closest-point search on the spline, and the basis of race progress
    /// and road position.
    /// </summary>
    public int lastSplineIndex;
    public Vector3 velocity;
    public Vector3 transformUp = Vector3.up;

    StoredCar _stored;
    CarInfo _info;
    TrackParameters _track = new TrackParameters();
    bool _drifting, _netError;
    /// <summary>
    /// _speed is the scalar forward speed; _boostLeft and _driftTimer are in seconds.
    /// </summary>
    float _speed, _boostLeft, _driftTimer;

    void Awake()
    {
        carRigidBody = GetComponent<Rigidbody>();
        input = GetComponent<CarInputController>();
        aiController = GetComponent<CarAIController>();
        multiplayerCar = GetComponent<MultiplayerCar>();
        lapCheck = GetComponent<LapCheck>();
        // A LapCheck is added if none exists, so lap counts and checkpoints are always available.
        if (lapCheck == null) lapCheck = gameObject.AddComponent<LapCheck>();
        lapCheck.car = this;
        if (interpolateRoot == null) interpolateRoot = transform;
        // Subscribed here and removed in OnDestroy, so a destroyed car no longer hears race
        // starts.
        Race.OnRaceStart += OnRaceStart;
    }

    void OnDestroy()
    {
        Race.OnRaceStart -= OnRaceStart;
    }

    void OnRaceStart()
    {
        engineRunning = true;
        // Upgrades are applied again at the start, because the racer may be assigned after
        // SetStoredCar ran.
        ApplyUpgrades();
    }

    public void SetStoredCar(StoredCar stored)
    {
        _stored = stored;
        _info = stored != null ? stored.CarInfo : null;
        ApplyUpgrades();
    }

    // Speed and acceleration from the racer's upgrades, once the car has its racer.
    void ApplyUpgrades()
    {
        // Needs a stored car with info and a racer with upgrades; otherwise the current values
        // stay.
        if (_info != null && player != null && player.Upgrades != null)
        {
            maxSpeed = 30f * player.Upgrades.normalMaxSpeed;
            acceleration = 12f * player.Upgrades.acceleration;
        }
    }

    // Places the car at pos and stops it.
    public void SetCarPositionRaycast(Vector3 pos)
    {
        transform.position = pos;
        if (carRigidBody != null) carRigidBody.velocity = Vector3.zero;
        _speed = 0f;
    }

    void FixedUpdate()
    {
        // A sleeping car, or one without a rigidbody, does not move at all.
        if (isSleeping || carRigidBody == null) return;
        float dt = Time.fixedDeltaTime;
        // A ghost has no engine: its replay sets the recorded velocity and pulls it towards the recorded positions.
        if (carType == CarType.GHOST)
        {
            // A ghost is moved only by the velocity already on its rigidbody.
            transform.position += carRigidBody.velocity * dt;
            return;
        }
        // The car drives only with its engine running, and only while the race has started or when
        // there is no race.
        bool drive = engineRunning && (Race.Instance == null || Race.Instance.RaceState == Race.State.STARTED);
        // For example, boosting and drifting: 30 × 1.35 × 0.9 = 36.45.
        float limit = GetMaxSpeed() * (boosting ? boostSpeed : 1f) * (_drifting ? 0.9f : 1f);
        // Acceleration doubles during a boost; without drive the car slows at its normal
        // acceleration until it stops.
        _speed = drive ? Mathf.MoveTowards(_speed, limit, acceleration * (boosting ? 2f : 1f) * dt) : Mathf.MoveTowards(_speed, 0f, acceleration * dt);
        // Turning scales with speed up to 8, so a car at rest cannot turn. For example, full steer
        // at speed 8 or more, 110 degrees per second, while drifting, over 0.02 s turns 110 × 1.4
        // × 0.02 = 3.08 degrees.
        float turn = steeringInput * turnSpeed * (_drifting ? 1.4f : 1f) * Mathf.Clamp01(_speed / 8f) * dt;
        transform.rotation = Quaternion.Euler(0f, turn, 0f) * transform.rotation;
        velocity = transform.forward * _speed;
        // The rigidbody is given the velocity and the transform is also moved directly, so the
        // position changes even if the physics engine does not move the body.
        carRigidBody.velocity = velocity;
        transform.position += velocity * dt;
        transformUp = transform.up;
        // A hard turn at speed starts a drift; it ends when the wheel is straightened.
        if (!_drifting && Mathf.Abs(steeringInput) > 0.8f && _speed > maxSpeed * 0.5f) _driftTimer += dt; else if (!_drifting) _driftTimer = 0f;
        // Needs 0.3 s of continuous hard steering above half of maxSpeed.
        if (_driftTimer > 0.3f) _drifting = true;
        // A drift starts above 0.8 steering and ends below 0.3, so small wobbles in between keep
        // it going.
        if (_drifting && Mathf.Abs(steeringInput) < 0.3f) { _drifting = false; _driftTimer = 0f; }
        // The charge before this step, so only this step's gain is added to the race total.
        float filled = boostAmount;
        // Charges 0.25 per second of driven drifting, so an empty bar fills in 4 s.
        if (_drifting && drive) boostAmount = Mathf.Clamp01(boostAmount + dt * 0.25f);
        // The race record counts the player's own nitro: what the drifts collect and each boost fired.
        if (IsPlayer() && Race.Instance != null) Race.Instance.FloatNitroCollection += boostAmount - filled;
        if (boosting)
        {
            _boostLeft -= dt;
            // A boost ends when its time runs out or when stopBoost asks for it; stopBoost is
            // cleared either way.
            if (_boostLeft <= 0f || stopBoost > 0) { boosting = false; stopBoost = 0; }
        }
        UpdateSplineIndex();
    }

    void UpdateSplineIndex()
    {
        Spline s = SceneReferences.Instance != null ? SceneReferences.Instance.DefaultSpline : null;
        if (s == null || s.RealPoints.Count == 0) return;
        // Searches about 100 units of road around the last index. For example, a point interval of
        // 2 gives 50 points; the window is never below 1.
        lastSplineIndex = s.GetClosestIndex(transform.position, lastSplineIndex, Mathf.Max(1, (int)(100 / s.PointInterval)));
        KeepOnRoad(s);
    }

    // The track's barriers: a car more than RoadHalfWidth from the road's line is held at the edge
    // and turned along it, losing speed while it scrapes.
    const float RoadHalfWidth = 12f;

    void KeepOnRoad(Spline s)
    {
        Vector3 p = s.GetPosition(lastSplineIndex), d = s.GetDirection(lastSplineIndex);
        Vector3 off = transform.position - p;
        off.y = 0f;
        // The horizontal offset from the road point, with its component along the road direction
        // taken out, leaving the sideways distance.
        Vector3 side = off - Vector3.Dot(off, d) * d;
        if (side.magnitude <= RoadHalfWidth) return;
        // Pushes the car back to the edge. For example, 15 units out is moved 3 units in.
        transform.position -= side.normalized * (side.magnitude - RoadHalfWidth);
        // The road direction that matches the car's heading is used, so a car facing backwards is
        // not spun around.
        Vector3 along = Vector3.Dot(transform.forward, d) >= 0f ? d : -d;
        // Each step turns the car halfway towards the road direction.
        transform.rotation = Quaternion.LookRotation(Vector3.Lerp(transform.forward, along, 0.5f));
        // Loses 2% of speed on every step spent outside the edge.
        _speed *= 0.98f;
    }

    public float GetMaxSpeed() { return maxSpeed; }
    public float GetMaxSpeedLimit() { return maxSpeed * boostSpeed; }
    public float GetAcceleration() { return acceleration; }
    public bool EngineRunning() { return engineRunning; }
    public bool IsBoosting() { return boosting; }
    public bool IsDrifting() { return _drifting; }
    /// <summary>
    /// Always true: the car has no airborne state here.
    /// </summary>
    public bool IsGrounded() { return true; }
    public bool IsGhost() { return carType == CarType.GHOST; }
    public bool IsPlayer() { return player != null && player.PlayerType == MyPlayer.Type.PLAYER; }
    public bool IsLocal() { return player == null || player.IsLocal; }
    public bool IsVisible() { return !isSleeping; }
    public bool IsAlphaHidden() { return false; }
    /// <summary>
    /// The same condition StartBoost checks: a full charge and no running boost.
    /// </summary>
    public bool CanBotBoost() { return boostAmount >= 1f && !boosting; }
    public bool IsCustomTireMark() { return IsCustomTireMarkIndex() > 0; }
    /// <summary>
    /// Index 0 means the default mark; any positive index is a custom one.
    /// </summary>
    public int IsCustomTireMarkIndex() { return player != null ? player.CarDriftMark : 0; }
    /// <summary>
    /// Without a racer, the GameObject's name is used.
    /// </summary>
    public string GetUsername() { return player != null ? player.Username : name; }
    public TrackParameters GetTrackParameters() { return _track; }

    // Distance driven: laps times track length plus the place on the lap, measured along the road from
    // the nearest spline point (cars on the grid are behind point 0, the line, and keep their order).
    public int GetRaceProgress()
    {
        Spline s = SceneReferences.Instance != null ? SceneReferences.Instance.DefaultSpline : null;
        if (s == null || s.RealPoints.Count == 0) return 0;
        int lap = lapCheck != null ? lapCheck.CurrentLap : 0;
        // For example, lap 2 of a 200-point spline, index 50, interval 2: (400 + 50) × 2 = 900,
        // plus the signed distance past that point along the road. A car on the grid before point
        // 0 therefore gets a lower value.
        return (int)((lap * s.RealPoints.Count + lastSplineIndex) * s.PointInterval + Vector3.Dot(transform.position - s.GetPosition(lastSplineIndex), s.GetDirection(lastSplineIndex)));
    }

    // Position on the lap from 0 to 1 (the minimap asks for it with or without smoothing).
    public float GetRoadT(bool smooth)
    {
        Spline s = SceneReferences.Instance != null ? SceneReferences.Instance.DefaultSpline : null;
        if (s == null || s.RealPoints.Count == 0) return 0f;
        // The smooth flag is ignored; for example, index 50 of 200 points gives 0.25.
        return (float)lastSplineIndex / s.RealPoints.Count;
    }

    public void StartBoost()
    {
        // The whole full charge is spent on one boost.
        if (boostAmount < 1f || boosting) return;
        boostAmount = 0f;
        SetBoost(true);
        // Only the player's own boosts are counted in the race record.
        if (IsPlayer() && Race.Instance != null) Race.Instance.NitroUsage++;
    }

    public void SetBoost(bool on)
    {
        // A boost that is already running is not restarted, and its timer is not extended.
        if (on && !boosting)
        {
            boosting = true;
            _boostLeft = boostTime;
            if (OnBoostStart != null) OnBoostStart();
        }
        else if (!on && boosting && _boostLeft <= 0f)
        {
            // A boost with time left is not ended here; stopBoost is what cuts it short.
            boosting = false;
        }
    }

    /// <summary>
    /// Sets the drift state directly, without touching the drift timer.
    /// </summary>
    public void SetDrift(bool on) { _drifting = on; }

    public void Sleep() { isSleeping = true; }
    public void WakeUp() { isSleeping = false; }

    public void SwitchToAI() { SetControl(ControlType.AI); }
    public void SwitchToGuiderAI() { SetControl(ControlType.AI); if (aiController != null) aiController.InitForGuidAI(); }
    /// <summary>
    /// Uses touch or keyboard controls, following CtrlModeSelect.
    /// </summary>
    public void SwitchToHand() { SetControl(CtrlModeSelect.isTouch ? ControlType.Touch : ControlType.Keyboard); }

    void SetControl(ControlType t)
    {
        if (input != null) input.controlType = t;
    }

    /// <summary>
    /// Only records the state; nothing in this class reads _netError.
    /// </summary>
    public void onShowNetError() { _netError = true; }
    public void onHideNetError() { _netError = false; }

    // Puts the car back on the road at the last passed checkpoint (or the nearest spline point).
    public void ResetToCheckpoint(bool stop)
    {
        Vector3 pos = transform.position;
        Quaternion rot = transform.rotation;
        Checkpoint cp = lapCheck != null ? lapCheck.LastCheckpoint : null;
        // The last checkpoint is preferred, then the spline point at lastSplineIndex; with
        // neither, the car stays where it is and only stops.
        if (cp != null) { pos = cp.transform.position; rot = cp.transform.rotation; }
        else if (SceneReferences.Instance != null && SceneReferences.Instance.DefaultSpline != null)
        {
            Spline s = SceneReferences.Instance.DefaultSpline;
            pos = s.GetPosition(lastSplineIndex);
            rot = Quaternion.LookRotation(s.GetDirection(lastSplineIndex));
        }
        transform.rotation = rot;
        // This zeroes the speed, so a reset that should not stop the car restarts it at half of
        // maxSpeed, e.g. 15.
        SetCarPositionRaycast(pos);
        if (!stop) _speed = maxSpeed * 0.5f;
        // Raised after the car has been moved, so listeners see its new position.
        if (OnResetToRoad != null) OnResetToRoad(this);
    }
}
