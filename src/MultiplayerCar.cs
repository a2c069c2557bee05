/*
 * Synchronises a car over the network. Each physics step the local state is captured into
 * writeMessage; GetWriteData packs it into a 17-byte packet, and DeserializeData unpacks a
 * received packet into latestMessage. For remote cars, FixedUpdate predicts a target pose from
 * latestMessage, copies velocities onto the Rigidbody, and either eases toward the target or snaps
 * to it when it is too far away. The nested static classes quantise floats, vectors and rotations
 * into a few bytes each, and two bit-packing helpers squeeze rotation, flags, steering and lap
 * into an int and a byte. The component also drives an arrow marker that changes animator state
 * when the race starts.
 */
using UnityEngine;

public class MultiplayerCar : MonoBehaviour
{
    // Components

    public PlayerNameController playerName;
    /// <summary>
    /// The arrow is created lazily by CreateArrow and reused afterwards; _playerArrowAnimator is
    /// its child Animator, which may be absent, so every use is null-checked.
    /// </summary>
    GameObject _playerArrow;
    Animator _playerArrowAnimator;

    /// <summary>
    /// Quantises a value in [-1, 1] to a 16-bit short scaled by 32767, clamping out-of-range input
    /// first, so callers must pre-scale larger quantities (see CompressedVector). Example: 0.5
    /// becomes (short)16383.5 = 16383, which decodes to about 0.49998.
    /// </summary>
    public static class CompressedFloat
    {
        public static void Serialize(float val, out byte byte1, out byte byte2)
        {
            val = Mathf.Clamp(val, -1f, 1f);

            short shortCompressed = (short)(short.MaxValue * val);

            Utils.ShortToBytes(shortCompressed, out byte1, out byte2);
        }

        /// <summary>
        /// offset is passed by reference; GetVector calls this three times with the same offset to
        /// read x, y and z in sequence.
        /// </summary>
        public static float DeSerialize(byte[] bytes, ref int offset)
        {
            short shortVal = Utils.BytesToShort(bytes, ref offset);

            return (shortVal) / (float)short.MaxValue;
        }

        /// <summary>
        /// The object overloads cast to byte[], so passing any other type throws
        /// InvalidCastException.
        /// </summary>
        public static float DeSerialize(object obj, ref int offset)
        {
            return DeSerialize((byte[])obj, ref offset);
        }
    }

    /// <summary>
    /// One-byte variant: clamps to [-1, 1], scales by 127 and stores the sbyte's two's-complement
    /// bits. Example: -1 becomes 129 (0x81) and 0.5 becomes 63.
    /// </summary>
    public static class CompressedFloat8
    {
        public static byte Serialize(float val)
        {
            val = Mathf.Clamp(val, -1f, 1f);

            sbyte cval = (sbyte)(sbyte.MaxValue * val);
            byte bval = (byte)cval;

            return bval;
        }

        public static float DeSerialize(byte[] bytes, ref int offset)
        {
            // Casting back to sbyte restores the sign; offset advances by exactly one byte.
            sbyte val = (sbyte)bytes[offset++];

            return (val) / (float)sbyte.MaxValue;
        }

        public static float DeSerialize(object obj, ref int offset)
        {
            return DeSerialize((byte[])obj, ref offset);
        }
    }

    /// <summary>
    /// Packs a Vector3 as three CompressedFloat values in 6 bytes, x then y then z. Each component
    /// must already lie in [-1, 1], which is why positions and velocities go through the
    /// GetRelative helpers before packing and the GetWorld helpers after unpacking.
    /// </summary>
    public static class CompressedVector
    {
        public static byte[] GetBytes(Vector3 vec)
        {
            byte[] byteArray = new byte[6];

            CompressedFloat.Serialize(vec.x, out byteArray[0], out byteArray[1]);
            CompressedFloat.Serialize(vec.y, out byteArray[2], out byteArray[3]);
            CompressedFloat.Serialize(vec.z, out byteArray[4], out byteArray[5]);

            return byteArray;
        }

        public static Vector3 GetVector(byte[] bytes, ref int offset)
        {
            float x = CompressedFloat.DeSerialize(bytes, ref offset);
            float y = CompressedFloat.DeSerialize(bytes, ref offset);
            float z = CompressedFloat.DeSerialize(bytes, ref offset);

            return new Vector3(x, y, z);
        }

        public static Vector3 GetVector(object obj, ref int offset)
        {
            return GetVector((byte[])obj, ref offset);
        }

        /// <summary>
        /// Velocity scale: components are divided by 500 before packing, so only speeds within ±500
        /// per axis survive the clamp, at a resolution of about 500/32767 ≈ 0.015 per axis.
        /// </summary>
        static float speedRange = 500f;

        public static byte[] Serialize(Vector3 vec)
        {
            return GetBytes(vec);
        }
        public static Vector3 DeSerialize(byte[] bytes, ref int offset)
        {
            return GetVector(bytes, ref offset);
        }
        public static Vector3 DeSerialize(object obj, ref int offset)
        {
            return DeSerialize((byte[])obj, ref offset);
        }

        /// <summary>
        /// Converts a world position into NetworkZone local space and doubles it, so local
        /// coordinates within ±0.5 map onto the [-1, 1] range that CompressedFloat accepts. Without
        /// a NetworkZone the world position passes through unchanged and is clamped to ±1 when
        /// packed.
        /// </summary>
        public static Vector3 GetRelativePosition(Vector3 pos)
        {
            if (SceneReferences.Instance.NetworkZone != null)
                return SceneReferences.Instance.NetworkZone.InverseTransformPoint(pos) * 2f;
            return pos;
        }
        /// <summary>
        /// Inverse of GetRelativePosition: halves, then transforms back to world space. Sender and
        /// receiver need the same NetworkZone transform for positions to agree.
        /// </summary>
        public static Vector3 GetWorldPosition(Vector3 pos)
        {
            if (SceneReferences.Instance.NetworkZone != null)
                return SceneReferences.Instance.NetworkZone.TransformPoint(pos * 0.5f);
            return pos;
        }

        /// <summary>
        /// Example: 250 units/s becomes 0.5 here and is restored to 250, within quantisation, by
        /// GetWorldVelocity.
        /// </summary>
        public static Vector3 GetRelativeVelocity(Vector3 vel)
        {
            return vel / speedRange;
        }
        public static Vector3 GetWorldVelocity(Vector3 vel)
        {
            return vel * speedRange;
        }

    }

    /// <summary>
    /// Sends a rotation as its Euler angles mapped from [0, 360) to [-1, 1) and packed by
    /// CompressedVector in 6 bytes; the receiver rebuilds it with Quaternion.Euler.
    /// </summary>
    public static class CompressedQuaternion
    {
        public static byte[] Serialize(Quaternion orientation)
        {
            return CompressedVector.GetBytes(CompressEuler(orientation.eulerAngles));
        }

        public static Quaternion DeSerialize(byte[] bytes, ref int offset)
        {
            Vector3 eulerComp = CompressedVector.GetVector(bytes, ref offset);
            return Quaternion.Euler(DeCompressEuler(eulerComp));
        }

        public static Quaternion DeSerialize(object obj, ref int offset)
        {
            return DeSerialize((byte[])obj, ref offset);
        }

        /// <summary>
        /// Example: 90° becomes 0.5 − 1 = −0.5 and 270° becomes 1.5 − 1 = 0.5. DeCompressEuler
        /// applies the inverse steps in reverse order.
        /// </summary>
        private static Vector3 CompressEuler(Vector3 euler)
        {
            euler /= 180f;
            euler.x -= 1f;
            euler.y -= 1f;
            euler.z -= 1f;
            return euler;
        }
        private static Vector3 DeCompressEuler(Vector3 euler)
        {
            euler.x += 1f;
            euler.y += 1f;
            euler.z += 1f;
            euler *= 180f;
            return euler;
        }
    }

    /// <summary>
    /// Scales each angle from [0, 360) to 0–1023. For example, 90° gives (int)(0.25 × 1023) = 255,
    /// so each step is about 0.35°. Negative results clamp to 0.
    /// </summary>
    public static int SerializeRotation(Vector3 eulerAngles, bool boost, bool drift)
    {
        int data = 0;
        int xComp = Mathf.Clamp((int)((eulerAngles.x / 360f) * 1023f), 0, 1024);
        int yComp = Mathf.Clamp((int)((eulerAngles.y / 360f) * 1023f), 0, 1024);
        int zComp = Mathf.Clamp((int)((eulerAngles.z / 360f) * 1023f), 0, 1024);

        data |= (xComp) << 0;  // first 10 bits, not shifted
        data |= (yComp) << 10; // next 10 bits, shifted left by 10
        data |= (zComp) << 20; // final 10 bits, shifted left by 20
        data |= ((boost ? 1 : 0) << 30); // boost flag
        data |= ((drift ? 1 : 0) << 31); // drift flag

        return data;
    }

    /// <summary>
    /// Pulls each field out by shifting it to the top of the int and arithmetic-shifting it back
    /// down. For the flags, a 31-bit right shift turns a set bit into -1 and a clear bit into 0,
    /// hence the non-zero test. Angles rescale by 360/1023, so 255 gives about 89.7°.
    /// </summary>
    public static Vector3 DeserializeRotation(int rotationData, out bool boost, out bool drift)
    {
        Vector3 eulerAngles = new Vector3();

        int xVal = (rotationData << 22) >> 22;
        int yVal = (rotationData << 12) >> 22;
        int zVal = (rotationData << 2) >> 22;
        int boolB = (rotationData << 1) >> 31;
        int boolD = (rotationData << 0) >> 31;

        eulerAngles.x = ((xVal / 1023f) * 360);
        eulerAngles.y = ((yVal / 1023f) * 360);
        eulerAngles.z = ((zVal / 1023f) * 360);
        boost = (boolB == 0) ? false : true;
        drift = (boolD == 0) ? false : true;

        return eulerAngles;
    }


    /// <summary>
    /// Seconds since the last received packet, reset by DeserializeData and SendTestData and held
    /// at zero for local cars; offlineTimerMax keeps the largest value reached.
    /// </summary>
    public float offlineTimer { get; private set; }
    public float offlineTimerMax { get; private set; }

    Color nameColor = Color.white;

    ArcadeCarController car;

    /// <summary>
    /// latestMessage holds the last received remote state plus the prediction targets derived from
    /// it; writeMessage is refilled from the local Rigidbody before each send.
    /// </summary>
    SyncData latestMessage = new SyncData();
    SyncData writeMessage = new SyncData();

    Rigidbody carRigidbody;

    /// <summary>
    /// Set by the first received packet and never cleared here; until then FixedUpdate leaves the
    /// remote car alone.
    /// </summary>
    bool hasReceivedData;

    /// <summary>
    /// Distance at or above which DoWarp snaps the car instead of easing it; it also scales the
    /// easing speed in DoPositionalUpdate.
    /// </summary>
    public float warpDistance = 25;

    public bool IsOnline = false;
    public bool testMode = false;

    /// <summary>
    /// Seconds without data before a remote car counts as offline; Awake overwrites this with a
    /// stored value that defaults to 3.
    /// </summary>
    float offlineTime = 0.2f;

    /// <summary>
    /// Both handlers forward the network-error state to the name label and do nothing when
    /// playerName is unassigned.
    /// </summary>
    public void onShowNetError()
    {
        if (playerName != null)
        {
            playerName.onShowNoConnectIcon();
        }
    }

    public void onHideNetError()
    {
        if (playerName != null)
        {
            playerName.onHideNoConnectIcon();
        }
    }

    /// <summary>
    /// Caches the Rigidbody and ArcadeCarController that every sync method uses, so both must sit
    /// on the same GameObject. Handlers added to the static events here are removed in OnDestroy,
    /// so the events never call a destroyed component.
    /// </summary>
    public void Awake()
    {
        carRigidbody = GetComponent<Rigidbody>();
        car = GetComponent<ArcadeCarController>();

        // 联网同步敌人的延迟时间
        offlineTime = CloudPlayerPrefs.SharedInstance.GetFloat("offlineTime", 3f);
        Debug.LogWarning("alex offlineTime = " + offlineTime);

        MultiplayerHelper.OnDisconnected += OnDisconnected;

        Race.OnRaceStart += ChangeArrowStat;
    }

    public void Start()
    {
    }

    void OnDestroy()
    {
        MultiplayerHelper.OnDisconnected -= OnDisconnected;
        Race.OnRaceStart -= ChangeArrowStat;
    }

    /// <summary>
    /// Only clears IsOnline. A remote car becomes online again with its next packet; a local car
    /// does so on its next FixedUpdate after the start window.
    /// </summary>
    private void OnDisconnected()
    {
        IsOnline = false;
    }

    /// <summary>
    /// Bit layout: 0 sleeping, 1 finished, 2 positive steering, 3 negative steering, 4–7 lap.
    /// Steering is reduced to its sign, and the byte cast keeps laps 0–15 only. Example: lap 3,
    /// steering 0.4, awake and unfinished gives 0x30 | 0x04 = 0x34.
    /// </summary>
    byte GetSteeringByte(float steering, bool sleeping, int lap)
    {
        int steeringByte = 0;

        steeringByte |= lap << 4;

        if (steering > 0)
        {
            steeringByte |= 1 << 2;
        }
        else if (steering < 0)
        {
            steeringByte |= 1 << 3;
        }
        if (car.player.IsFinished)
        {
            steeringByte |= 1 << 1;
        }

        if (sleeping)
            steeringByte |= 1;

        return (byte)steeringByte;
    }
    /// <summary>
    /// Reverses GetSteeringByte: steering comes back as -1, 0 or 1, and bit 2 wins if both
    /// direction bits are set; data &gt;&gt; 4 is the lap.
    /// </summary>
    void GetSteering(byte data, out float steering, out bool sleeping, out bool finished, out int lap)
    {
        lap = data >> 4;
        if ((data & (1 << 2)) != 0) // bit 2 set: steering right
        {
            steering = 1;
        }
        else if ((data & (1 << 3)) != 0)
        {
            steering = -1;
        }
        else
        {
            steering = 0;
        }
        finished = (data & 2) == 0 ? false : true;
        sleeping = (data & 1) == 0 ? false : true;
    }

    /// <summary>
    /// Shared send buffer: position in bytes 0–5, rotation and flags in 6–9, velocity in 10–15,
    /// steering in 16. GetWriteData returns this same array every call, so its contents are
    /// overwritten by the next call.
    /// </summary>
    byte[] carData = new byte[17];
    public byte[] GetWriteData()
    {
        // Refreshes from the Rigidbody first, so the packet reflects this moment rather than the
        // last FixedUpdate.
        UpdateWriteMessage();

        byte[] heavyData = CompressedVector.Serialize(CompressedVector.GetRelativePosition(writeMessage.position));
        byte[] lightData = CompressedVector.Serialize(CompressedVector.GetRelativeVelocity(writeMessage.velocity));
        byte steering = GetSteeringByte(writeMessage.steerInput, writeMessage.sleeping, car.lapCheck.CurrentLap);
        byte[] rotationData = Utils.IntToBytes(SerializeRotation(writeMessage.rotation.eulerAngles, writeMessage.boosting, writeMessage.drifting));

        int offset = 0;
        for (int i = 0; i < 6; i++)
            carData[offset++] = heavyData[i];
        for (int i = 0; i < 4; i++)
            carData[offset++] = rotationData[i];
        for (int i = 0; i < 6; i++)
            carData[offset++] = lightData[i];
        carData[offset++] = steering;

        return carData;
    }

    public SyncData GetLatestMessage()
    {
        return latestMessage;
    }

    /// <summary>
    /// Test entry point: fills latestMessage directly with full-precision values, skipping packet
    /// decoding, then runs ApplyPrediction to set the target and From poses.
    /// </summary>
    public void SendTestData(Vector3 position, Quaternion rotation, Vector3 velocity, Vector3 angularVelocity, float steering, double timeStamp)
    {
        IsOnline = true;

        offlineTimer = 0;

        latestMessage.used = false;

        latestMessage.position = position;
        latestMessage.rotation = rotation;
        latestMessage.velocity = velocity;
        latestMessage.angularVelocity = angularVelocity;
        latestMessage.steerInput = steering;
        latestMessage.timeStamp = timeStamp;

        hasReceivedData = true;

        ApplyPrediction();
    }

    /// <summary>
    /// Reads the GetWriteData layout starting at offset and marks the car online; the array must
    /// hold 17 bytes from offset or indexing throws. Position and rotation are written to both the
    /// current and target fields, and SimplePrediction later moves the position target forward.
    /// </summary>
    public void DeserializeData(byte[] carData, double timestamp, int offset = 0)
    {
        IsOnline = true;

        offlineTimer = 0;

        int i = offset;

        byte[] heavyData = new byte[6];
        for (int j = 0; j < 6; j++)
        {
            heavyData[j] = carData[i++];
        }
        byte[] rotationData = new byte[4];
        for (int j = 0; j < 4; j++)
        {
            rotationData[j] = carData[i++];
        }
        byte[] lightData = new byte[6];
        for (int j = 0; j < 6; j++)
        {
            lightData[j] = carData[i++];
        }
        byte steering = carData[i++];

        double lastMessageElapse = timestamp - latestMessage.timeStamp;

        int dataOffset = 0;
        // dataOffset is reset to 0 before each decode because each section was copied into its own
        // small array.
        latestMessage.positionTo = latestMessage.position = CompressedVector.GetWorldPosition(CompressedVector.DeSerialize(heavyData, ref dataOffset));
        dataOffset = 0;
        Vector3 rotationDebug = DeserializeRotation(Utils.BytesToInt(rotationData, ref dataOffset), out latestMessage.boosting, out latestMessage.drifting);
        dataOffset = 0;
        latestMessage.rotation = latestMessage.rotationTo = Quaternion.Euler(rotationDebug);
        latestMessage.velocity = CompressedVector.GetWorldVelocity(CompressedVector.DeSerialize(lightData, ref dataOffset));
        dataOffset = 0;
        int lap;
        // Writes straight into car.player.IsFinished and the lap checker, so a remote car's finish
        // state and lap follow the sender.
        GetSteering(steering, out latestMessage.steerInput, out latestMessage.sleeping, out car.player.IsFinished, out lap);
        car.lapCheck.SetLap(lap);
        latestMessage.timeStamp = timestamp;
        // Packet age on the server clock, clamped to at most six fixed steps (0.12 s at a 0.02 s
        // step); SimplePrediction adds it to its look-ahead.
        latestMessage.networkDelay = Mathf.Clamp((float)(MultiplayerHelper.ServerTime - (decimal)timestamp), 0f, Time.fixedDeltaTime * 6f);
        hasReceivedData = true;

        latestMessage.used = false;
    }

    /// <summary>
    /// Extrapolates positionTo along the velocity over the packet age, adding half the forward
    /// acceleration and capping horizontal speed at the car's max speed limit. It advances
    /// rotationTo by half the angular velocity over the same time and records the current transform
    /// as positionFrom and rotationFrom. In testMode the age is measured on Time.fixedTime instead
    /// of server time.
    /// </summary>
    void ApplyPrediction()
    {
        float deltaTime = (float)(MultiplayerHelper.ServerTime - (decimal)latestMessage.timeStamp);
        if (testMode)
        {
            deltaTime = (float)(Time.fixedTime - latestMessage.timeStamp);
        }
        // With a 0.02 s step the cap is 0.16 s, so delayScalar runs from 0 to 1 as the packet age
        // goes from 0 to 0.16 s.
        deltaTime = Mathf.Clamp(deltaTime, 0f, Time.fixedDeltaTime * 8);

        latestMessage.delayScalar = deltaTime / (Time.fixedDeltaTime * 8);

        float timeToUpdate = 1 / latestMessage.angularVelocity.magnitude;
        Vector3 updateAxis = (latestMessage.angularVelocity / timeToUpdate).normalized;

        Quaternion rotationFromAngularVelocity = Quaternion.AngleAxis(timeToUpdate, updateAxis);

        Vector3 velocity = latestMessage.velocity;
        Vector3 fwd = latestMessage.rotation * Vector3.forward;
        velocity += (fwd * latestMessage.acceleration) * deltaTime * 0.5f;

        // Only x and z are capped; y keeps its received value.
        Vector3 localVelocity = velocity;
        localVelocity.y = 0f;

        if (localVelocity.magnitude > car.GetMaxSpeedLimit())
        {
            localVelocity = localVelocity.normalized * (car.GetMaxSpeedLimit());
        }

        velocity.x = localVelocity.x;
        velocity.z = localVelocity.z;

        latestMessage.positionTo = latestMessage.position + (velocity) * deltaTime;
        Quaternion deltaRotation = Quaternion.Euler(latestMessage.angularVelocity * deltaTime * 0.5f);
        latestMessage.rotationTo = deltaRotation * latestMessage.rotation;

        latestMessage.positionFrom = transform.position;
        latestMessage.rotationFrom = transform.rotation;
    }

    /// <summary>
    /// Runs each physics step for awake remote cars. It looks ahead by packet age plus
    /// networkDelay, clamped to 0.5 s, and moves positionTo along the received velocity by half
    /// that time; the rotation target stays as received. Example: 20 units/s and 0.2 s place the
    /// target 2 units ahead.
    /// </summary>
    void SimplePrediction()
    {
        float deltaTime = (float)(MultiplayerHelper.ServerTime - (decimal)latestMessage.timeStamp) + latestMessage.networkDelay;

        deltaTime = Mathf.Clamp(deltaTime, 0f, 0.5f);

        latestMessage.positionTo = latestMessage.position + (latestMessage.velocity) * deltaTime * 0.5f;
    }

    /// <summary>
    /// Copies the received velocities onto the Rigidbody every step; DoPositionalUpdate then
    /// corrects the remaining position and rotation error.
    /// </summary>
    void SyncVelocity()
    {
        carRigidbody.velocity = latestMessage.velocity;
        carRigidbody.angularVelocity = latestMessage.angularVelocity;
    }

    /// <summary>
    /// True until one second of STARTED race time has passed. While it is true, FixedUpdate stops
    /// right after refreshing writeMessage, so no offline timing or remote correction runs.
    /// </summary>
    public bool UseLocalData { get; private set; }

    /// <summary>
    /// Snapshots the local car into writeMessage. It is called from both FixedUpdate and
    /// GetWriteData, so a send uses fresh values even between physics steps.
    /// </summary>
    public void UpdateWriteMessage()
    {
        writeMessage.position = transform.position;
        writeMessage.rotation = transform.rotation;
        writeMessage.velocity = carRigidbody.velocity;
        writeMessage.angularVelocity = carRigidbody.angularVelocity;
        writeMessage.steerInput = car.steeringInput;
        writeMessage.boosting = car.boosting;
        writeMessage.drifting = car.IsDrifting();
        writeMessage.acceleration = car.GetAcceleration();
        writeMessage.sleeping = car.isSleeping;
    }

    /// <summary>
    /// Accumulates only while the race is STARTED and is never reset in this class, so the
    /// local-data window happens once per component.
    /// </summary>
    float startTimer;
    public void FixedUpdate()
    {

        if (!GameManager.Instance.Settings.IsMultiplayer)
        {
            return;
        }

        UpdateWriteMessage();

        if (Race.Instance.RaceState == Race.State.STARTED)
            startTimer += Time.fixedDeltaTime;

        // Set a boolean so that this and CarController can pull data from local rather than remote.

        UseLocalData = (startTimer > 1f) ? false : true;

        if (UseLocalData)
            return;

        // Reached only after the start window; each received packet sets this timer back to zero.
        offlineTimer += Time.fixedDeltaTime;
        if (offlineTimer > offlineTimerMax)
            offlineTimerMax = offlineTimer;


        // A local car is always online. A remote car goes offline once offlineTimer reaches
        // offlineTime and stays offline until DeserializeData sets IsOnline again.
        if (car.IsLocal())
        {
            IsOnline = true;
            offlineTimer = 0f;
        }
        else if (offlineTimer >= offlineTime)
        {
            IsOnline = false;
        }

        // Corrections run only for remote, online cars that have had at least one packet. A
        // sleeping sender puts the car to sleep without moving it. Otherwise the order is
        // prediction, velocity copy, input and effect mirroring, then easing or warping by
        // distance to positionTo.
        if (hasReceivedData)
        {
            if (!car.IsLocal() && IsOnline)
            {


                if (latestMessage.sleeping)
                {
                    car.Sleep();
                }
                else
                {
                    car.WakeUp();

                    SimplePrediction();
                    SyncVelocity();
                    UpdateAdditional();

                    float dist = Vector3.Distance(carRigidbody.position, latestMessage.positionTo);
                    if (dist < warpDistance)
                    {
                        DoPositionalUpdate(dist);
                    }
                    else
                    {
                        DoWarp();
                    }
                }
            }
        }

    }

    /// <summary>
    /// Mirrors drift, boost and, while the engine runs, steering from the last packet. The stored
    /// steering then decays by 0.03 per step, so without new packets a value of 1 reaches 0 after
    /// 34 steps, about 0.68 s at a 0.02 s step.
    /// </summary>
    public void UpdateAdditional()
    {
        car.SetDrift(latestMessage.drifting);
        car.SetBoost(latestMessage.boosting);

        if (car.EngineRunning())
            car.steeringInput = latestMessage.steerInput;

        latestMessage.steerInput = Mathf.MoveTowards(latestMessage.steerInput, 0f, 0.03f);
    }

    /// <summary>
    /// Eases position by a lerp factor of travelTime × fixedDeltaTime, where travelTime grows from
    /// 0.5 to 3 with distance. At 5 units with warpDistance 25 it is 0.5 + 0.6 = 1.1, closing 2.2%
    /// of the gap per 0.02 s step. The rotation rate equals the angle error clamped to 0.2–3, so
    /// any error of 3° or more turns at the top rate.
    /// </summary>
    public void DoPositionalUpdate(float dist)
    {
        float travelTime = Mathf.Clamp(0.5f + 3 * (dist / warpDistance), 0.5f, 3f);
        Vector3 adjustedPosition = Vector3.Lerp(transform.position, latestMessage.positionTo, travelTime * Time.fixedDeltaTime);
        carRigidbody.MovePosition(adjustedPosition);
        float angleDelta = Quaternion.Angle(transform.rotation, latestMessage.rotationTo);

        float rotateTime = Mathf.Clamp01(Mathf.Abs(angleDelta) / 10f) * 10f;
        rotateTime = Mathf.Clamp(rotateTime, 0.2f, 3f);
        Quaternion adjustedRotation = Quaternion.Slerp(transform.rotation, latestMessage.rotationTo, Time.fixedDeltaTime * rotateTime);
        carRigidbody.MoveRotation(adjustedRotation);
    }
    /// <summary>
    /// Snaps to the received pose, not the predicted positionTo, and copies the velocities. It
    /// writes the transform directly rather than going through the Rigidbody.
    /// </summary>
    public void DoWarp()
    {
        transform.position = latestMessage.position;
        transform.rotation = latestMessage.rotation;
        carRigidbody.velocity = latestMessage.velocity;
        carRigidbody.angularVelocity = latestMessage.angularVelocity;
    }

    /// <summary>
    /// Reuses an existing arrow by reactivating it and resetting the animator to state 0. Otherwise
    /// it instantiates the Cararrow prefab and places it under playerName's parent, so playerName
    /// must be assigned. If the instance isn't a GameObject it returns with no arrow.
    /// </summary>
    public void CreateArrow()
    {
        if (_playerArrow != null)
        {
            _playerArrow.SetActive(true);

            if (null != _playerArrowAnimator)
            {
                _playerArrowAnimator.SetInteger("state", 0);
            }
            return;
        }

        _playerArrow = Instantiate(Resources.Load("Prefabs/Cararrow")) as GameObject;
        if (null == _playerArrow)
        {
            return;
        }

        _playerArrowAnimator = _playerArrow.GetComponentInChildren<Animator>();
        if (null != _playerArrowAnimator)
        {
            _playerArrowAnimator.SetInteger("state", 0);
        }

        _playerArrow.transform.parent = playerName.transform.parent.transform;
        _playerArrow.transform.localPosition = new Vector3(0.12f, 2.71f, -0.36f);
        _playerArrow.transform.localEulerAngles = new Vector3(0, 90f, 0);
        _playerArrow.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
    }

    /// <summary>
    /// Race-start handler: switches the arrow animator to state 1, and does nothing if no arrow
    /// exists yet.
    /// </summary>
    public void ChangeArrowStat()
    {
        if (null != _playerArrowAnimator)
        {
            _playerArrowAnimator.SetInteger("state", 1);
        }
    }

    /// <summary>
    /// Stops the animator and deactivates the arrow without destroying it, so CreateArrow can show
    /// it again in state 0.
    /// </summary>
    public void HideArrow()
    {
        if (null != _playerArrowAnimator)
        {
            _playerArrowAnimator.Stop();
        }

        if (_playerArrow != null)
        {
            _playerArrow.SetActive(false);
        }
    }
}
