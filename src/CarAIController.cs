/*
 * Drives a bot car in two ways: spline following with steering, overtaking nudges and boost
 * timing, and, for online bots, replay of a recorded run decoded from 17-byte samples. Awake and
 * Start hook race start, finish and reset events. OnSetPlayerInfo parses the bot's metadata, and
 * LoadDataToSpin decodes the samples into positionData and builds a spline from them. FixedUpdate
 * advances a ramp-in counter and, in online mode, lets fixupdateinfo map raceTimer to a sample
 * that UpdateGhost applies to the rigidbody while no human-driven car has touched this one for 300
 * ms. Otherwise, and always offline, it steers along the spline chosen by GetSpline. After a
 * collision, a short list of bridging points leads the car back to the recording before time
 * resumes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;

public class CarAIController : MonoBehaviour {
    public AnimationCurve steeringCurve;
    /// <summary>
    /// Shared by all instances; each online bot load takes the current value for ming and then
    /// increments it, so spline object names differ per load.
    /// </summary>
    private static int onlineBotCounter = 0;

    ArcadeCarController carController;
    CarInputController carInput;
    MultiplayerCar multiplayerCar;

    /// <summary>
    /// Seconds over which AI steering ramps from zero to full after the random start delay; see
    /// SetLerpTime.
    /// </summary>
    public float ignoreInputTime = 1.5f;
    /// <summary>
    /// Accumulated in FixedUpdate only while the race state is STARTED; SetLerpTime makes it start
    /// negative so steering stays zero for a random delay.
    /// </summary>
    float timeCounter = 0;
    /// <summary>
    /// Cleared when this car finishes and set again by Reset; gates both boost handlers.
    /// </summary>
    bool useBoosts = true;

    /// <summary>
    /// Replay clock for HandleBoostForFight, advanced only while its boost cooldown has run out.
    /// </summary>
    float raceTimerNew=0;

    Spline[] _AISplines;
    /// <summary>
    /// Collects every Spline under the scene's spline container on first read and caches it.
    /// </summary>
    public Spline[] AISplines {
        get {
            if (_AISplines == null) {
                _AISplines = SceneReferences.Instance.Splines.GetComponentsInChildren<Spline>();
            }
            return _AISplines;
        }
        private set {
            _AISplines = value;
        }
    }
    Spline defaultSpline;

    public AIDef difficultySettings;
    public int currentSpline = 0;
    public int lastSplineIndex = 0;
    Spline.SplinePosition closestPoint;
    Spline.SplinePosition targetPoint;

    int turnDelay = 0, bannedDirection = 0;

    List<DebugLine> debugLines = new List<DebugLine>();
    public class DebugLine {
        public Vector3 A, B;
        public Color c;

        public DebugLine(Vector3 pA, Vector3 pB, Color pC) {
            A = pA;
            B = pB;
            c = pC;
        }
    }

    float oldSteer = 0;
    /// <summary>
    /// balanceTimer alternates 0 and 1 each AI step; balanceTime is this car's random 0 or 1, so
    /// closest-point searches run every other step with a per-car phase.
    /// </summary>
    int balanceTimer = 0, balanceTime = 0;
    /// <summary>
    /// -1 forces the next AI step to recompute the closest and predicted indices; Init sets it.
    /// </summary>
    int predictSplineIndex = -1;
    Vector3 predictPosition;

    bool bCallStart = false;
    int skipCount = 0, skipCounter = 0;
    int ming = 0;
    /// <summary>
    /// When set, overrides every other spline choice; for online bots it is the spline built from
    /// the recorded run.
    /// </summary>
    public Spline lineForAI;
    /// <summary>
    /// Largest gap between consecutive recorded samples; only ever raised, so it holds the largest
    /// across all loads on this instance.
    /// </summary>
    public float fMaxLength = 0;
    float maxLength = 0;
    float alphaMultiplier = 0.3f;


    /// <summary>
    /// Sets the lerp time. If time is not zero, then ignoreInputTime will be set to the new lerp time.
    /// This is to let old tutorial still work.
    /// </summary>
    /// <param name="t">Lerp time</param>
    public void SetLerpTime(float t = 0) {
        // A positive argument replaces ignoreInputTime; timeCounter is then drawn from
        // [-ignoreInputTime, 0]. Example: ignoreInputTime 1.5 and a draw of -0.5 gives 0.5 s of
        // zero steering after the start, then a 1.5 s linear ramp to full steering.
        if (t > 0) {
            ignoreInputTime = t;
        }
        Debug.Log(name + " lerp time is " + ignoreInputTime.ToString("0.00"));
        timeCounter = UnityEngine.Random.Range(-ignoreInputTime, 0);
    }

    void Awake() {
        // Integer Range excludes the upper bound, so this is 0 or 1.
        balanceTime = UnityEngine.Random.Range(0, 2);
        carInput = GetComponent<CarInputController>();
        carController = GetComponent<ArcadeCarController>();
        multiplayerCar = GetComponent<MultiplayerCar>();

        // Removed in OnDestroy; OnPlayerFinished is added in Start as a second handler on the same
        // finish event.
        Race.OnRaceStart += OnRaceStart;
        Race.OnPlayerFinished += OnPlayerFinished1;
    }

    void Start() {
        Race.OnResetGame += Reset;
        SetLerpTime();
        Race.OnPlayerFinished += OnPlayerFinished;
        raceTimerNew = 0;
    }

    void OnPlayerFinished(ArcadeCarController car, float time) {
        // Only this car's own finish stops boosting.
        if (car == carController) {
            useBoosts = false;
        }
    }

    void Update() {
    }

    /// <summary>
    /// The Race events are static, so every handler added in Awake and Start is removed here to
    /// stop calls into a destroyed component.
    /// </summary>
    void OnDestroy() {
        Race.OnResetGame -= Reset;
        Race.OnPlayerFinished -= OnPlayerFinished1;
        Race.OnRaceStart -= OnRaceStart;
        Race.OnPlayerFinished -= OnPlayerFinished;
    }

    public void SetBotDifficulty(AIDef difficulty) {
        difficultySettings = difficulty;
        // Rounds a uniform draw over 0..Length-1, so end indices are half as likely as inner ones:
        // with three splines, draws below 0.25 give 0, 0.25 to 0.75 give 1 and the rest give 2.
        currentSpline = Mathf.RoundToInt(UnityEngine.Random.Range(0, 1f) * (AISplines.Length - 1));
    }

    public void SetBotDifficulty(float difficulty) {
        // Jitters by up to ±0.1 and clamps to [0,1]; the result feeds boost usage, difficulty and
        // upgrades alike.
        difficulty = Mathf.Clamp01(difficulty + UnityEngine.Random.Range(-0.1f, 0.1f));
        AIDef analytics = new AIDef();
        analytics.boostUsage = difficulty;
        analytics.difficulty = difficulty;
        analytics.looseSteering = 0f; //just in case
        analytics.rubberband = 0f; //just in case
        analytics.upgrades = difficulty;
        SetBotDifficulty(analytics);
    }

    public bool useDefaultSpline {
        get {
            // True during an in-fight tutorial; otherwise only for a non-ghost AI car whose player
            // has finished, so finished bots fall back to the default spline.
            if (TutorialManagerInFight.Instance != null && TutorialManagerInFight.Instance.isTutorial())
                return true;
            return carController.carType != ArcadeCarController.CarType.GHOST && carInput.controlType == ControlType.AI && carController.player.IsFinished;
        }
    }

    public bool IsTutorial() {
        return SceneManager.GetActiveScene().name.StartsWith("Tutorial");
    }

    public bool bIsGuideMode = false;
    public bool bTheAngle;
    /// <summary>
    /// Resets the guide and angle flags, seeds lastSplineIndex with a closest-point search from
    /// index 0 on the current spline, and sets predictSplineIndex to -1 so the next AI step
    /// recomputes it. On the default spline outside a tutorial the third argument is (int)(100 /
    /// PointInterval), e.g. 20 for an interval of 5; in a tutorial it is 0.
    /// </summary>
    public void Init() {

        bIsGuideMode = false;
        bTheAngle = false;
        Spline line = GetSpline();
        predictSplineIndex = -1;
        if (line != null) {
            if (useDefaultSpline) {
                if (TutorialManagerInFight.Instance == null || !TutorialManagerInFight.Instance.isTutorial()) {
                    lastSplineIndex = line.GetClosestIndex(transform.position, 0, (int)(100 / line.PointInterval));
                } else {
                    lastSplineIndex = line.GetClosestIndex(transform.position, 0, 0);
                }

            } else {
                lastSplineIndex = line.GetClosestIndex(transform.position, 0, 0, bTheAngle);
            }
        }
    }

    public void InitForGuidAI() {
        Init();
    }

    /// <summary>
    /// Bound to Race.OnResetGame; reseeds the spline position and redraws the random start delay
    /// with the current ignoreInputTime.
    /// </summary>
    public void Reset() {
        useBoosts = true; //Don't disable permanently, only after player finished race
        Init();

        SetLerpTime();
    }

    long colliderTimer = 0;
    bool isFirstLeave = false;
    /// <summary>
    /// Wall-clock UTC milliseconds, so the 300 ms post-collision window runs in real time
    /// regardless of Time.timeScale.
    /// </summary>
    long getTimeMillis() {
        return System.DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
    }

    void FixedUpdate() {
        if (Race.Instance.RaceState == Race.State.STARTED) {
            timeCounter += Time.fixedDeltaTime;
        }

        //----------联机模式

        if (bIsOnlineMode) {
            // While no human-driven car has touched this one for 300 ms, the recording drives the
            // car and the steering below is skipped; isFirstLeave is true only on the first such
            // step after contact, letting fixupdateinfo build bridging points.
            if (getTimeMillis() - colliderTimer > 300) {        //离开碰撞300毫秒后恢复跑道状态
                fixupdateinfo(false, isFirstLeave);
                isFirstLeave = false;
                return;
            }
            // During contact any bridge is discarded and fixupdateinfo runs with bCollider true,
            // which only advances raceTimer; control then falls through to physics steering.
            isFirstLeave = true;
            buzhenList.Clear();
            fixupdateinfo(true, false);
        }

        //-----------------------------

        if (carInput.controlType == ControlType.AI) {
            balanceTimer++;
            if (balanceTimer > 1) {
                balanceTimer = 0;
            }
            Vector3 position = transform.position;
            Vector3 forward = transform.forward;

            carController.steeringInput = 0;

            Spline spline = GetSpline();
            // A recorded spline overrides GetSpline and takes its index from the car controller
            // instead of the cached value.
            if (lineForAI != null) {
                spline = lineForAI;
                lastSplineIndex = carController.lastSplineIndex;
            }

            // Finds the car's current point and the point for a position predicted 11 fixed steps
            // ahead along its velocity, both searched from the last index.
            if (balanceTimer == balanceTime || predictSplineIndex < 0) {
                lastSplineIndex = spline.GetClosestIndex(position, lastSplineIndex, (int)(100 / spline.PointInterval), bTheAngle);
                predictPosition = position + carController.carRigidBody.velocity * Time.fixedDeltaTime * 11;
                predictSplineIndex = spline.GetClosestIndex(predictPosition, lastSplineIndex, (int)(100 / spline.PointInterval), bTheAngle);
            }

            // About 10 world units ahead: with PointInterval 5 this is 2 points.
            int lookahead = Mathf.CeilToInt(10 / spline.PointInterval);

            Vector3 closestPointPosition = spline.GetPosition(predictSplineIndex + lookahead);
            targetPoint = spline.GetPointWithIndex(spline.NextRealPoint(predictSplineIndex + lookahead, 0));

            Vector3 delta = closestPointPosition - position;
            // delta rotated 90° about Y, so dot products with it give a signed sideways offset
            // from the target.
            Vector3 dir = new Vector3(-delta.z, 0, delta.x).normalized;
            // Midpoint of the predicted position and a point 19 units straight ahead, blending
            // momentum and heading.
            Vector3 carPosition = Vector3.Lerp(predictPosition, position + forward * 19, 0.5f);
            Vector3 carDelta = carPosition - closestPointPosition;

            // Signed lateral offset of that blended point from the target; its magnitude drives
            // both steering strength and speed damping.
            float targetDiff = Vector3.Dot(dir, carDelta);
            float angle = Mathf.Abs(targetDiff);



            List<ArcadeCarController> cars = GameManager.Instance.Cars;
            float pushVehicleSteering = 0f;

            int progress = carController.GetRaceProgress();
            // For each car ahead in race progress by fewer than 20 default-spline intervals,
            // within 15 units and in front, sets a push of ±1 with the sign of that car's sideways
            // offset from the target (offsets beyond 0.01 saturate); the last qualifying car in
            // the list wins.
            for (int i = 0; i < cars.Count; i++) {
                ArcadeCarController otherCar = cars[i];
                if (otherCar == carController) {
                    continue;
                }

                int dist = otherCar.GetRaceProgress() - progress;
                if (dist <= 0)
                    continue;
                if (dist / SceneReferences.Instance.DefaultSpline.PointInterval >= 20f)
                    continue;
                Vector3 otherCarPos = otherCar.transform.position;
                Vector3 targetDif = otherCarPos - position;
                if (targetDif.sqrMagnitude >= 15f * 15f)
                    continue;

                float angle2 = Vector3.Dot(forward, targetDif);
                // forward is unit length but targetDif is not, so this threshold is a projected
                // distance in units, not a cosine.
                if (angle2 <= 0.35f)
                    continue;

                float point1Sign = Vector3.Dot(dir, otherCarPos - closestPointPosition);
                pushVehicleSteering = Mathf.Clamp(point1Sign * 100f, -1f, 1f);
            }

            float steering = 0f;
            if (angle > 0.001f) {
                if (Mathf.Abs(pushVehicleSteering) > 0.01f) {
                    // With a push it supplies 85% and the path correction 15%; without, steering
                    // is 1.4 times targetDiff, e.g. an offset of 0.5 gives 0.7 before clamping.
                    steering = pushVehicleSteering * 0.85f + Mathf.Sign(targetDiff) * angle * 1.4f * 0.15f;
                } else {
                    steering = Mathf.Sign(targetDiff) * angle * 1.4f;
                }

                if (carController.IsBoosting()) {
                    // Damps velocity each step by the offset: while boosting an offset of 1 or
                    // more multiplies by 0.975 and 0.5 by 0.9875; otherwise the factor ranges from
                    // 0.985 to 1.
                    carController.carRigidBody.velocity *= 0.975f + (1f - Mathf.Clamp01(angle)) * 0.025f;
                } else {
                    carController.carRigidBody.velocity *= 0.985f + (1f - Mathf.Clamp01(angle)) * 0.015f;
                }
            }

            if (steering > 0) {
                // Clamps to ±1 then shrinks by loose steering: looseSteering 1 caps steering at
                // 0.35.
                carController.steeringInput = Mathf.Clamp01(steering) * (1 - difficultySettings.looseSteering * 0.65f);
            } else if (steering < 0) {
                carController.steeringInput = -Mathf.Clamp01(-steering) * (1 - difficultySettings.looseSteering * 0.65f);
            } else {
                carController.steeringInput = 0;
            }

            // Negative timeCounter forces zero steering; from 0 to ignoreInputTime it scales
            // linearly, e.g. halfway gives half the computed steering.
            if (timeCounter <= ignoreInputTime) {
                if (timeCounter < 0) {
                    carController.steeringInput = 0;
                } else {
                    carController.steeringInput = Mathf.Lerp(0, carController.steeringInput, timeCounter / ignoreInputTime);
                }
            }

            // Online bots take boost decisions from marks on the recorded spline; others use the
            // straightness heuristic.
            if (useBoosts) {
                if (bIsOnlineMode) {
                    HandleBoostForFight(); //农药发射标志
                } else {
                    HandleBoost();        //正常AI

                }
            }
        }
    }

    /// <summary>
    /// While the cooldown runs this returns early, also pausing raceTimerNew. Otherwise it picks a
    /// recorded sample by raceTimerNew, marks every unused boost-needed node before the predicted
    /// index as used, and boosts only if one was found and the car is within 40° of the track; the
    /// sample's drift flag is applied either way.
    /// </summary>
    public void HandleBoostForFight() {
        botBoostTimer -= Time.fixedDeltaTime;
        if (botBoostTimer > 0) return;

        if (Race.Instance.RaceState == Race.State.STARTED) {
            raceTimerNew += Time.fixedDeltaTime;
        }

        if (positionData.Count <= 0) {
            return;
        }

        int index = (int)(raceTimerNew / frameTime);
        if (index >= positionData.Count) {
            // Wraps past the end, e.g. index 105 with 100 samples becomes 5.
            index %= positionData.Count;
        }
        if (index < 0) {
            index = 0;
        }
        PositionAI posData = positionData[index];

        bool useBoost = false;

        // Nodes are marked used even when the straightness check then refuses the boost.
        for (int i = 0; i < predictSplineIndex; i++) {
            if (lineForAI.realPointsNode.Count > i && lineForAI.realPointsNode[i].bIsNeedUseBoost && !lineForAI.realPointsNode[i].bIsUsedBoost) {
                useBoost = true; //需要使用道具
                lineForAI.realPointsNode[i].setIsUsed(true);
            }
        }

        if (useBoost && IsStraight(40)) {
            carController.SetBoost(useBoost);
            botBoostTimer = 1.030303f;
        } else {
            carController.SetBoost(false);
        }

        carController.SetDrift(posData.drift);
    }


    /// <summary>
    /// Needs the car grounded, boostUsage above 0.2, the controller's permission and an expired
    /// cooldown. Angle limit and cooldown scale with boostUsage: at 0.5 the car must be within 34°
    /// and then waits a random 4.5 to 6.5 s.
    /// </summary>
    public void HandleBoost() {
        botBoostTimer -= Time.fixedDeltaTime;
        if (carController.IsGrounded() && difficultySettings.boostUsage > 0.2f && carController.CanBotBoost() && botBoostTimer <= 0) {
            List<ArcadeCarController> cars = GameManager.Instance.Cars;

            if (IsStraight(Mathf.Lerp(18, 50, difficultySettings.boostUsage))) {
                carController.StartBoost();
                botBoostTimer = UnityEngine.Random.Range(Mathf.Lerp(7, 2, difficultySettings.boostUsage), Mathf.Lerp(10, 3, difficultySettings.boostUsage));
            }
        }
    }

    /// <summary>
    /// Priority: recorded spline, then the default spline when useDefaultSpline holds, then
    /// AISplines[currentSpline]; an out-of-range index is logged, reset to 0 and answered with the
    /// default spline for this call.
    /// </summary>
    Spline GetSpline() {
        if (lineForAI != null) {
            return lineForAI;
        }

        if (useDefaultSpline) {
            return SceneReferences.Instance.DefaultSpline;
        } else {
            if (currentSpline >= AISplines.Length || currentSpline < 0) {
                Debug.LogError("Spline not valid on level " + SceneManager.GetActiveScene().name + ": " + currentSpline);
                currentSpline = 0;
                return SceneReferences.Instance.DefaultSpline;
            }
            return AISplines[currentSpline];
        }
    }

    /// <summary>
    /// Looks 50 units ahead of lastSplineIndex (10 points at interval 5), wrapping once past the
    /// end of RealPoints. Copying z into y makes the implicit Vector2 conversion keep (x, z), so
    /// the angle is measured in the ground plane.
    /// </summary>
    bool IsStraight(float angleLimit) {
        Vector3 trackDir, carDir;
        Spline spline = GetSpline();

        int realRealClosestIndex = lastSplineIndex + (int)(50 / spline.PointInterval);
        if (realRealClosestIndex >= spline.RealPoints.Count) realRealClosestIndex -= spline.RealPoints.Count;

        trackDir = spline.GetDirection(realRealClosestIndex);
        trackDir.y = trackDir.z;

        carDir = transform.forward;
        carDir.y = carDir.z;

        if (Vector2.Angle(carDir, trackDir) >= angleLimit) {
            return false;
        }
        return true;
    }
    bool bIsOnlineMode = false;
    float raceTimer = 0;


    /// <summary>
    /// Only for online bots whose info has a meta entry: resets the replay clock and samples,
    /// decodes the metadata, loads its recorded run with its frame time and switches this car into
    /// online mode.
    /// </summary>
    public void OnSetPlayerInfo() {                                                         //设置车辆
        if (carController.player.PlayerType == MyPlayer.Type.ONLINE_BOT) {
            if (carController.player.botJsonInfo == null) return;
            if (!carController.player.botJsonInfo.ContainsKey("meta")) return;
            raceTimer = 0f;
            positionData.Clear();
            SimpleJson.JsonObject myGetObject = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(carController.player.botJsonInfo.GetString("meta"));
            Highscore.Metadata CharInfo1 = new Highscore.Metadata(myGetObject);
            ming = onlineBotCounter;
            LoadDataToSpin(CharInfo1.ghost, CharInfo1.fixedFrameTime);
            bIsOnlineMode = true;
            onlineBotCounter++;
        }
    }

    /// <summary>
    /// Creates a closed, raycast-enabled spline named after ming under the scene references object
    /// before checking the data, then fills it from the decoded samples, turns off the car's own
    /// input and records the largest gap between consecutive samples.
    /// </summary>
    public void LoadDataToSpin(byte[] ghostData, float fixedFrameTime) {                      //生成车辆
        frameTime = fixedFrameTime;
        GameObject lineForAIObj = new GameObject("ming_" + ming);                                                 //生成车辆时生成跑道
        lineForAI = lineForAIObj.AddComponent<Spline>();
        lineForAIObj.transform.parent = SceneReferences.Instance.gameObject.transform;
        lineForAI.PointInterval = 5;
        lineForAI.useRaycast = true;
        lineForAI.closedSpline = true;
        lineForAI.length = 0;

        if (ghostData != null && ghostData.Length >= 4) {
            int byteOffset = 0;
            positionData = GetPositions(ghostData, ref byteOffset);
            if (positionData.Count > 0) {
                Debug.Log("loaded ghost: dt: " + fixedFrameTime + " count: " + positionData.Count + " length: " + (fixedFrameTime * positionData.Count));
                carController.input.enabled = false;

                lineForAI.Points.Clear();
                lineForAI.RealPoints.Clear();
                lineForAI.Directions.Clear();

                //生成跑道点
                for (int i = 0; i < positionData.Count; i++) {
                    lineForAI.Points.Add(positionData[i].pos);
                }
                lineForAI.UpdateRealPoints(positionData);    //跑道处理
                lineForAI.CalculateLength();

                // byteOffset is reused here as a plain sample index.
                byteOffset = 0;
                while (byteOffset < positionData.Count - 1) {
                    float differ = Vector3.Distance(positionData[byteOffset].pos, positionData[byteOffset + 1].pos);
                    if (fMaxLength < differ) {
                        fMaxLength = differ;
                    }
                    byteOffset++;
                }
            } else {
                Debug.LogError("Position data count: " + positionData.Count);
            }
        } else {
            Debug.LogError("ghostdata is null or length is less than 4");
        }
    }

    /// <summary>
    /// Same decoding as LoadDataToSpin without building a spline; on success it disables input and
    /// snaps to the first sample at once.
    /// </summary>
    public void LoadData(byte[] ghostData, float fixedFrameTime) {                      //生成车辆
        frameTime = fixedFrameTime;
        if (ghostData != null && ghostData.Length >= 4) {
            int byteOffset = 0;
            positionData = GetPositions(ghostData, ref byteOffset);

            if (positionData.Count > 0) {
                Debug.Log("loaded ghost: dt: " + fixedFrameTime + " count: " + positionData.Count + " length: " + (fixedFrameTime * positionData.Count));
                carController.input.enabled = false;

                UpdateGhost(0, 0);
            } else {
                Debug.LogError("Position data count: " + positionData.Count);
            }
        } else {
            Debug.LogError("ghostdata is null or length is less than 4");
        }
    }

    bool started = false, finished = false;

    /// <summary>
    /// Starts replay and zeroes raceTimer, which makes the next fixupdateinfo search for a starting
    /// sample.
    /// </summary>
    public void OnRaceStart() {
        started = true;
        finished = false;
        raceTimer = 0;
    }

    void OnPlayerFinished1(ArcadeCarController car, float totalTime) {
        // Stops replay on this car's finish, but not for online bots, which end by running past
        // their last sample instead.
        if (carController == car && !bIsOnlineMode) {
            started = false;
            finished = true;
        }
    }

    /// <summary>
    /// Cooldown in seconds shared by both boost handlers; each decrements it by one fixed step per
    /// call.
    /// </summary>
    float botBoostTimer = 0f;

    /// <summary>
    /// Decoded samples, one per frameTime seconds of the recorded run.
    /// </summary>
    public List<PositionAI> positionData = new List<PositionAI>();
    /// <summary>
    /// Bridging points from where a collision left the car back to the recorded path; consumed from
    /// the front.
    /// </summary>
    List<PositionAI> buzhenList = new List<PositionAI>();
    /// <summary>
    /// Seconds per recorded sample; -1 until a run is loaded.
    /// </summary>
    float frameTime = -1;

    private void OnCollisionEnter(Collision collision) {

    }

    private void OnCollisionExit(Collision collisionInfo) {

    }

    /// <summary>
    /// For AI cars, any contact with a collider under a car whose input is not AI stamps
    /// colliderTimer, keeping FixedUpdate in physics steering for 300 ms after the last such
    /// contact.
    /// </summary>
    private void OnCollisionStay(Collision collisionInfo) {

        if (carInput.controlType == ControlType.AI) {
            foreach (var item in collisionInfo.contacts) {
                ArcadeCarController tmpArcadeCarController = item.otherCollider.GetComponentInParent<ArcadeCarController>();
                CarInputController tmpCarInputController = item.otherCollider.GetComponentInParent<CarInputController>();

                if (tmpArcadeCarController != null && tmpCarInputController != null && tmpCarInputController.controlType != ControlType.AI) {
                    colliderTimer = getTimeMillis();
                }
            }
        }
    }

    /// <summary>
    /// Advances the recorded run by one fixed step: the first call after a start finds the starting
    /// time, then raceTimer selects the sample UpdateGhost applies, bridging points take
    /// precedence, and running past the last sample ends the run.
    /// </summary>
    void fixupdateinfo(bool bCollider, bool bFirstLeave = false) {
        if (!started) return;	//没开始比赛 不执行此脚本

        // Adds one frameTime per sample until the first one in front of the car, so replay resumes
        // from where the car stands: if the first three samples lie behind, raceTimer becomes 3 ×
        // frameTime.
        if (raceTimer == 0f) {	//判断比赛时间是否为零
            Vector3 aiCarDir = transform.forward;
            Vector3 aiCarPos = transform.position;
            for (int i = 0; i < positionData.Count; i++) {	//理智根据车辆的方向和距离判断纪录中应该的时间
                Vector3 posDir = positionData[i].pos - aiCarPos;
                float fdot = Vector3.Dot(aiCarDir.normalized, posDir.normalized);
                if (fdot > 0) {
                    break;
                }
                raceTimer += frameTime;
            }
        }

        int iRaceIndex = (int)(raceTimer / frameTime);	//当前时间在轨迹纪录的位置
        if (!bCollider) {		//暂停时间，车辆不移动，不进行下列运算
            if (bFirstLeave) {
                if (positionData.Count > iRaceIndex) {
                    PositionAI posInfo = positionData[iRaceIndex];

                    Vector3 carPosNow = carController.carRigidBody.position;
                    float fCenterDiff = Vector3.Distance(carPosNow, posInfo.pos);
                    // Only on the first step after contact, only when the car is more than 6 units
                    // off its sample, and never replacing an existing bridge.
                    if (fCenterDiff > 6f && buzhenList.Count == 0) {
                        iDataNum = 0;
                        // Bridge steps match the gap to the next sample but are at least 3 units,
                        // and the count rounds half down: 10 units at spacing 4 gives 2.5 and thus
                        // 2 points, 11 units gives 2.75 and thus 3.
                        float fDiff = Vector3.Distance(posInfo.pos, positionData[(iRaceIndex + 1) % positionData.Count].pos);
                        if (fDiff < 3.0f) {
                            fDiff = 3.0f;
                        }
                        float fNum = fCenterDiff / fDiff;
                        int iNum = (int)(fNum);
                        if (fNum - iNum > 0.5f) {
                            iNum++;
                        }

                        // Point i lies (i+1)/iNum of the way from the car to the sample and copies
                        // its flags, steering and velocity; rotation is a small slerp using the
                        // same rate rule as DoPositionalUpdate.
                        for (int i = 0; i < iNum; i++) {
                            PositionAI posData = new PositionAI();
                            float fPosX = (posInfo.pos.x - carPosNow.x) / iNum;
                            float fPosZ = (posInfo.pos.z - carPosNow.z) / iNum;
                            float fPosY = (posInfo.pos.y - carPosNow.y) / iNum;
                            posData.pos.x = carPosNow.x + fPosX * (i + 1);
                            posData.pos.y = carPosNow.y + fPosY * (i + 1);
                            posData.pos.z = carPosNow.z + fPosZ * (i + 1);

                            posData.sleeping = posInfo.sleeping;
                            posData.steerInput = posInfo.steerInput;
                            posData.boost = posInfo.boost;
                            posData.drift = posInfo.drift;
                            posData.velocity = posInfo.velocity;

                            float angle1 = Quaternion.Angle(transform.rotation, posInfo.rot);
                            float speed1 = Mathf.Clamp01(Mathf.Abs((i + 1) * angle1 / iNum) / 10) * 10;
                            speed1 = Mathf.Clamp(speed1, 0.2f, 3);
                            Quaternion rot1 = Quaternion.Slerp(transform.rotation, posInfo.rot, Time.fixedDeltaTime * speed1);
                            posData.rot = rot1;

                            buzhenList.Add(posData);
                        }
                        Debug.Log("raldetia buzhen count = " + iNum);
                    }
                }
            }

            // Fraction between sample iRaceIndex and the next, e.g. raceTimer 0.25 with frameTime
            // 0.1 gives index 2 and t 0.5.
            float t = raceTimer - iRaceIndex * frameTime;
            t /= frameTime;
            if (positionData.Count > iRaceIndex || buzhenList.Count > 0) {
                UpdateGhost(iRaceIndex, t);
            } else if (positionData.Count > 0) {        					//比赛时间到之后尾场：当ai出现无信号爆出bug，2017/3/13
                // Past the last sample the bot leaves online mode, reports raceTimer as its total
                // time and drops the recorded spline, so later steps use normal spline steering.
                bIsOnlineMode = false;
                carController.player.TotalTime = raceTimer;					//计算个人时间
                lineForAI = null;
                started = false;
                finished = true;
            }
        }

        // While bridge points remain, odd-numbered calls drop the front point and freeze raceTimer
        // while even ones advance it; iDataNum restarts at 0 when a bridge is built, so each point
        // is applied for two steps.
        if (buzhenList.Count > 0 && iDataNum % 2 == 1) {						//i count of collider  20170305
            buzhenList.Remove(buzhenList[0]);
        } else {
            raceTimer += Time.fixedDeltaTime;									//计算比赛时间
        }
        iDataNum ++;
    }
    int iDataNum = 0;
    /// <summary>
    /// Shifts the replay clock by fDevTimer seconds and discards any bridge; a target beyond the
    /// recording clamps to the last sample, and nothing changes once the clock is already past the
    /// end.
    /// </summary>
    public void updateAiPlayerTime(float fDevTimer) {
        int iRaceIndex = (int)(raceTimer / frameTime);								//秒数转化为下标
        if (positionData.Count <= iRaceIndex) {
            return;
        }

        buzhenList.Clear();
        float fTargetTimer = raceTimer + fDevTimer;									//目标时间
        int target = (int)(fTargetTimer / frameTime);
        if (positionData.Count > target) {											//小于最大下标
            raceTimer = fTargetTimer;
        } else {
            raceTimer = (positionData.Count - 1) * frameTime;	//最后一个点
        }
    }

    /// <summary>
    /// Cuts the buffer into Length / 17 samples read from byteOffset onward, advancing it by 17
    /// each; leftover bytes are ignored, e.g. 40 bytes give two samples.
    /// </summary>
    public List<PositionAI> GetPositions(byte[] bytes, ref int byteOffset) {            //生成车辆轨迹
        List<PositionAI> data = new List<PositionAI>();

        int amount = bytes.Length / 17;
        for (int i = 0; i < amount; i++) {
            PositionAI posInfo = new PositionAI();

            DeserializeData(bytes, 0, posInfo, byteOffset);
            data.Add(posInfo);

            byteOffset += 17;
        }

        return data;
    }

    /// <summary>
    /// Reads from offset, in order, 6 bytes of compressed position, 4 bytes of rotation that also
    /// carry the boost and drift flags, 6 bytes of compressed velocity and one steering byte; the
    /// lap and finished bits are decoded but discarded.
    /// </summary>
    public void DeserializeData(byte[] carData, double timestamp, PositionAI posinfo, int offset = 0) {
        int du = offset;
        byte[] PosBuffer = new byte[6];
        for (int iP = 0; iP < 6; iP++) {
            PosBuffer[iP] = carData[du++];
        }

        byte[] RotBuffer = new byte[4];
        for (int iR = 0; iR < 4; iR++) {
            RotBuffer[iR] = carData[du++];
        }

        byte[] vel = new byte[6];
        for (int iV = 0; iV < 6; iV++) {
            vel[iV] = carData[du++];
        }

        byte steeringData = carData[du++];


        int byteOffset = 0;
        
        Vector3 pos = MultiplayerCar.CompressedVector.DeSerialize(PosBuffer, ref byteOffset);
        posinfo.pos = MultiplayerCar.CompressedVector.GetWorldPosition(pos);

        byteOffset = 0;
        Vector3 rot = MultiplayerCar.DeserializeRotation(Utils.BytesToInt(RotBuffer, ref byteOffset), out posinfo.boost, out posinfo.drift);
        byteOffset = 0;
        posinfo.rot = Quaternion.Euler(rot);

        Vector3 Velocity = MultiplayerCar.CompressedVector.DeSerialize(vel, ref byteOffset);
        posinfo.velocity = MultiplayerCar.CompressedVector.GetWorldVelocity(Velocity);


        int lapFromData;
        bool finishedFromData;
        byteOffset = 0;
        GetSteering(steeringData, out posinfo.steerInput, out posinfo.sleeping, out finishedFromData, out lapFromData);
    }

    /// <summary>
    /// Bit value 4 gives steering +1 and takes precedence over 8 (−1); 2 is finished, 1 is sleeping
    /// and the upper four bits are the lap, e.g. 0x25 gives lap 2, steering +1 and sleeping.
    /// </summary>
    void GetSteering(byte data, out float steering, out bool sleeping, out bool finished, out int lap) {
        lap = data >> 4;

        if ((data & 4) != 0) {
            steering = 1f;
        } else if ((data & 8) != 0) {
            steering = -1f;
        } else {
            steering = 0f;
        }

        finished = (data & 2) != 0;
        sleeping = (data & 1) != 0;
    }

    /// <summary>
    /// One decoded sample or bridge point; as a class it is shared by reference, so
    /// UpdateAdditional's change to steerInput persists in the list.
    /// </summary>
    public class PositionAI {
        public Vector3 pos;
        public Quaternion rot;
        public bool boost;
        public bool drift;
        public Vector3 velocity;
        public float steerInput;
        public bool sleeping;
    }
    /// <summary>
    /// Applies the front bridge point if one exists, otherwise sample index: copies its velocity,
    /// drift, boost and steering, then moves smoothly toward its pose within 25 units or teleports
    /// beyond that. Ghost tire updates for the four tires run only when the car is visible and not
    /// alpha-hidden.
    /// </summary>
    public void UpdateGhost(int index, float t) {		//进行视觉处理
        PositionAI posInfoFrom = null;
        PositionAI posInfoTo = null;

        if (buzhenList.Count > 0) {
            posInfoTo = buzhenList[0];
            posInfoFrom = buzhenList[0];
        } else {
            posInfoTo = positionData[index];
            posInfoFrom = positionData[index];
        }


        if (carController.IsVisible() && !carController.IsAlphaHidden()) {
            for (int i = 0; i < 4; i++) {
                carController.tires[i].DoGhostTireUpdate();						//更新ai车轮
            }
        }

        SyncVelocity(posInfoTo);					//同步车速
        UpdateAdditional(posInfoTo);					//更新附加信息
        float curPosDistance = Vector3.Distance(carController.carRigidBody.position, posInfoTo.pos);

        if (curPosDistance < 25) {
            DoPositionalUpdate(curPosDistance, posInfoTo, posInfoFrom);			//更新位置
        } else {
            DoWarp(posInfoTo);				//不在更新范围 就更改位置
        }
    }

    void SyncVelocity(PositionAI positionTo) {
        carController.carRigidBody.velocity = positionTo.velocity;
    }

    public void UpdateAdditional(PositionAI positionTo) {
        carController.SetDrift(positionTo.drift);
        carController.SetBoost(positionTo.boost);									//跑道记录里面的情况 措施 某时间执行哪些措施要记住

        if (carController.EngineRunning()) {
            carController.steeringInput = positionTo.steerInput;						//更新转弯
        }
        // Decays the stored sample's steering by 0.03 per application, so a sample reused on later
        // steps steers less each time; from 1 it takes 34 applications to reach zero.
        positionTo.steerInput = Mathf.MoveTowards(positionTo.steerInput, 0, 0.03f);		//平滑过渡
    }

    /// <summary>
    /// The lerp rate grows with distance from 0.5 at 0 to 3 at 25 units; 12.5 units gives 2, which
    /// with a fixedDeltaTime of 0.02 moves 4% of the way. Rotation rate is the angle in degrees
    /// clamped to [0.2, 3], so turns of 3° or more slerp at rate 3.
    /// </summary>
    public void DoPositionalUpdate(float dist, PositionAI posInfo, PositionAI posFrom) {
        float PosSpeed = Mathf.Clamp(0.5f + 3f * (dist / 25), 0.5f, 3f);
        Vector3 pos = Vector3.Lerp(transform.position, posInfo.pos, PosSpeed * Time.fixedDeltaTime);
        carController.carRigidBody.MovePosition(pos);

        float angle = Quaternion.Angle(transform.rotation, posInfo.rot);
        float speed = Mathf.Clamp01(Mathf.Abs(angle) / 10) * 10;
        speed = Mathf.Clamp(speed, 0.2f, 3);
        Quaternion rot = Quaternion.Slerp(transform.rotation, posInfo.rot, Time.fixedDeltaTime * speed);
        carController.carRigidBody.MoveRotation(rot);
    }

    /// <summary>
    /// Used at 25 units or more from the target: sets transform and velocity directly instead of
    /// moving the rigidbody.
    /// </summary>
    public void DoWarp(PositionAI posInfo) {
        transform.position = posInfo.pos;
        transform.rotation = posInfo.rot;
        carController.carRigidBody.velocity = posInfo.velocity;
    }
}
