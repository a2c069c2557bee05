/*
 * Drives the visual and audio feedback for one car: drift and ground smoke, boost exhaust and
 * nitro particles, tire marks, a shadow receiver, and landing and collision sounds. FixedUpdate
 * does the emission work only while the car has tires, is visible and is not faded out. Each step
 * it reads tire contacts and per-tire track data from the car and passes particles to
 * ParticleManager, TireMarkManager and NitroManager. A static table of pre-rolled random floats
 * supplies the drift and ground smoke variation, so InitRandom must run before GetRandomFloat;
 * Start calls it. SetAlpha fades every effect, and below a threshold it deactivates the shadow and
 * tire-mark objects, which also stops FixedUpdate.
 */
using UnityEngine;

public class CarEffectsController : MonoBehaviour
{
    /// <summary>
    /// Length of the shared random table; GetRandomFloat wraps its cursor at this count.
    /// </summary>
    private static int randomCount = 200;

    private ArcadeCarController car;

    public TireController rearLeft;
    public TireController rearRight;

    public TireMarkGenerator tireMarkLeft;
    public TireMarkGenerator tireMarkRight;

    public Transform fireLeft;
    public Transform fireRight;

    public ParticleSystem fireLocalLeft;
    public ParticleSystem fireLocalRight;

    public CarShadow shadow;
    /// <summary>
    /// Found on the shadow object in Start; LateUpdate updates it manually while the car is
    /// visible.
    /// </summary>
    private FastShadowReceiver.ReceiverBase _receiverBase;

    public CarVisibilityHelper visibilityHelper;

    /// <summary>
    /// Counts only the FixedUpdate steps that pass the visibility checks; its parity and its
    /// remainder by 4 thin out smoke emission.
    /// </summary>
    private int frameCount;

    /// <summary>
    /// Passed to NitroManager.PlayNitro for the per-step nitro effect, which runs only when
    /// isNitroLocal is false.
    /// </summary>
    public int nitroIndex;
    /// <summary>
    /// When true, boost fire comes from the fireLocal particle objects switched by OnBoostStart and
    /// OnBoostEnd, not from per-step NitroManager emission.
    /// </summary>
    [HideInInspector]
    public bool isNitroLocal;

    public int tireMarkIndex;

    /// <summary>
    /// Static state shared by every instance: the first car to start fills the table once, and all
    /// cars advance the same cursor.
    /// </summary>
    private static bool randomInit;
    private static float[] randomValues;
    private static int currentRandom;

    /// <summary>
    /// Reused for every smoke puff, so each emit overwrites the same seven fields; a field set in
    /// only one path would carry over into the others.
    /// </summary>
    private ParticleSystem.EmitParams particleParams = new ParticleSystem.EmitParams();

    /// <summary>
    /// Fade factor used by ColorAlpha and FireNitro; SetAlpha changes it only when the new value is
    /// above the hide threshold.
    /// </summary>
    private float alpha = 1f;

    private bool alphaHidden;

    /// <summary>
    /// Min/max pair for drift smoke lifetime; index 0 is the lower bound passed to GetRandomFloat.
    /// </summary>
    public float[] smokeStartLifetime = new float[2]
    {
        0.25f,
        0.32f
    };

    /// <summary>
    /// Min/max pair for drift smoke size, read the same way.
    /// </summary>
    public float[] smokeStartSize = new float[2]
    {
        2.2f,
        4.2f
    };

    /// <summary>
    /// Replaced each FixedUpdate by the car's current track data and indexed with the same index as
    /// car.tires.
    /// </summary>
    private TrackData[] trackDatas = new TrackData[4];

    /// <summary>
    /// Lifts smoke and tire-mark emission half a unit above the tire contact point.
    /// </summary>
    private Vector3 groundParticleOffset = Vector3.up * 0.5f;
    private Vector3 groundTiresOffset = Vector3.up * 0.5f;

    public static void InitRandom()
    {
        // The guard lets every car call this while keeping the first table; the cursor is set to 0
        // only here.
        if (!randomInit)
        {
            randomInit = true;
            currentRandom = 0;
            randomValues = new float[randomCount];
            for (int i = 0; i < randomCount; i++)
            {
                randomValues[i] = Random.Range(0f, 1f);
            }
        }
    }

    public void OnBoostStart()
    {
        SetLocalFireParticel(open: true);
    }

    public void OnBoostEnd()
    {
        SetLocalFireParticel(open: false);
    }

    public void SetLocalFireParticel(bool open)
    {
        // Only cars that use local fire objects react here; for other cars, boost fire comes from
        // FireNitro in FixedUpdate.
        if (isNitroLocal)
        {
            // Unity's bool conversion skips references that are unassigned or destroyed.
            if ((bool)fireLocalLeft)
            {
                fireLocalLeft.gameObject.SetActive(open);
            }
            if ((bool)fireLocalRight)
            {
                fireLocalRight.gameObject.SetActive(open);
            }
        }
    }

    /// <summary>
    /// Maps the next pre-rolled value in 0–1 linearly onto min–max; for example, a stored 0.25 with
    /// min 0.3 and max 0.4 gives 0.325. The cursor is incremented before the read, so index 0 is
    /// read only after a wrap, and the sequence repeats every randomCount calls.
    /// </summary>
    public static float GetRandomFloat(float min, float max)
    {
        currentRandom++;
        if (currentRandom >= randomCount)
        {
            currentRandom = 0;
        }
        return min + randomValues[currentRandom] * (max - min);
    }

    private void Start()
    {
        InitRandom();
        car = GetComponent<ArcadeCarController>();
        // Landing events from the car play the landing sound through OnLand.
        car.OnLand += OnLand;
        if (null != shadow)
        {
            _receiverBase = shadow.GetComponent<FastShadowReceiver.ReceiverBase>();
        }
    }

    private void OnDestroy()
    {
        // Tire-mark objects are destroyed explicitly along with this component; the bool checks
        // skip references that are not set.
        if ((bool)tireMarkLeft)
        {
            Object.Destroy(tireMarkLeft.gameObject);
        }
        if ((bool)tireMarkRight)
        {
            Object.Destroy(tireMarkRight.gameObject);
        }
    }

    private void Update()
    {
    }

    /// <summary>
    /// At or below 0.01, the shadow and both tire-mark objects are deactivated once and alpha keeps
    /// its last value. Above 0.01, they are reactivated if hidden and then given the new value. For
    /// example, SetAlpha(0.005) hides them, and a later SetAlpha(0.5) shows them again with alpha
    /// 0.5.
    /// </summary>
    public void SetAlpha(float a)
    {
        if (a <= 0.01f)
        {
            if (!alphaHidden)
            {
                shadow.gameObject.SetActive(value: false);
                tireMarkLeft.gameObject.SetActive(value: false);
                tireMarkRight.gameObject.SetActive(value: false);
                alphaHidden = true;
            }
            return;
        }
        if (alphaHidden)
        {
            shadow.gameObject.SetActive(value: true);
            tireMarkLeft.gameObject.SetActive(value: true);
            tireMarkRight.gameObject.SetActive(value: true);
            alphaHidden = false;
        }
        shadow.SetAlpha(a);
        alpha = a;
        tireMarkLeft.SetAlpha(a);
        tireMarkRight.SetAlpha(a);
    }

    /// <summary>
    /// Scales only the alpha channel; for example, a color with alpha 0.8 at a fade of 0.5 ends at
    /// 0.4.
    /// </summary>
    public Color ColorAlpha(Color c)
    {
        c.a *= alpha;
        return c;
    }

    public void EndTireMarks()
    {
        tireMarkLeft.EndTireMarks();
        tireMarkRight.EndTireMarks();
    }

    private void FixedUpdate()
    {
        // frameCount does not advance on steps skipped here.
        if (car.tires.Count == 0 || (Object)visibilityHelper == (Object)null || !visibilityHelper.IsVisible() || alphaHidden)
        {
            return;
        }
        frameCount++;
        Vector3 velocity = car.velocity;
        trackDatas = car.GetTrackParameters().trackDatas;
        if (car.engineRunning && !alphaHidden)
        {
            // ParticleManager throttles smoke, except for the local player car, which always
            // emits.
            if (ParticleManager.ptr.CanEmitSmoke() || (car.IsPlayer() && car.IsLocal()))
            {
                // Drift smoke fires on every even step, and on odd steps when a roll on 0–10
                // exceeds 5.
                if (car.IsDrifting() && (frameCount % 2 == 0 || GetRandomFloat(0f, 10f) > 5f))
                {
                    // Drift smoke inherits a tenth of the car's velocity.
                    Vector3 velocity2 = velocity * 0.1f;
                    if (rearLeft.IsGrounded())
                    {
                        particleParams.position = rearLeft.contact.point + groundParticleOffset;
                        particleParams.velocity = velocity2;
                        particleParams.startLifetime = GetRandomFloat(smokeStartLifetime[0], smokeStartLifetime[1]);
                        particleParams.startSize = GetRandomFloat(smokeStartSize[0], smokeStartSize[1]);
                        particleParams.rotation = GetRandomFloat(0f, 360f);
                        particleParams.angularVelocity = GetRandomFloat(0f, 360f);
                        // The color is a random blend between the tire's two drift colors, then
                        // faded by alpha.
                        particleParams.startColor = ColorAlpha(Color.Lerp(rearLeft.GetTrackData().driftColor1, rearLeft.GetTrackData().driftColor2, GetRandomFloat(0f, 1f)));
                        ParticleManager.ptr.SmokeParticles(particleParams, 1);
                    }
                    if (rearRight.IsGrounded())
                    {
                        particleParams.position = rearRight.contact.point + groundParticleOffset;
                        particleParams.velocity = velocity2;
                        particleParams.startLifetime = GetRandomFloat(smokeStartLifetime[0], smokeStartLifetime[1]);
                        particleParams.startSize = GetRandomFloat(smokeStartSize[0], smokeStartSize[1]);
                        particleParams.rotation = GetRandomFloat(0f, 360f);
                        particleParams.angularVelocity = GetRandomFloat(0f, 360f);
                        particleParams.startColor = ColorAlpha(Color.Lerp(rearRight.GetTrackData().driftColor1, rearRight.GetTrackData().driftColor2, GetRandomFloat(0f, 1f)));
                        ParticleManager.ptr.SmokeParticles(particleParams, 1);
                    }
                }
                TireController tireController = null;
                TrackData trackData;
                // Ground dust moves with a fifth of the car's velocity.
                Vector3 velocity3 = velocity * 0.2f;
                for (int i = 0; i < car.tires.Count; i++)
                {
                    tireController = car.tires[i];
                    // Custom tire-mark effects play only for tires at index 0 and 1, and only
                    // while the car is drifting and the tire is grounded.
                    if (i < 2 && car.IsDrifting() && tireController.IsGrounded() && car.IsCustomTireMark())
                    {
                        ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams();
                        emitParams.position = tireController.contact.point + groundTiresOffset;
                        Singleton<TireMarkManager>.Instance.PlayTireMark(car.IsCustomTireMarkIndex(), emitParams);
                    }
                    // Ground dust covers every tire when the car is not drifting, and only tires
                    // from index 2 on while it drifts.
                    if (!car.IsDrifting() || i >= 2)
                    {
                        // A tire goes on to emit when frameCount % 4 == 1 or when a roll on 0–20
                        // exceeds 5.
                        if (frameCount % 4 != 1 && !(GetRandomFloat(0f, 20f) > 5f))
                        {
                            continue;
                        }
                        if (!tireController.IsGrounded())
                        {
                            continue;
                        }
                        trackData = trackDatas[i];
                        // Track types 0 and SNOW_OFFROAD always emit. Other types emit only on a
                        // roll of 5 or less on 0–10, and never for tires at index 2 or above when
                        // not drifting. A tire with no track data is skipped.
                        if (trackData == null || (trackData.type != 0 && trackData.type != TrackType.SNOW_OFFROAD && (GetRandomFloat(0f, 10f) > 5f || (!car.IsDrifting() && i >= 2))))
                        {
                            continue;
                        }
                        particleParams.position = tireController.contact.point + groundParticleOffset;
                        particleParams.velocity = velocity3;
                        // Dust uses fixed lifetime and size ranges, not the smokeStart arrays.
                        particleParams.startLifetime = GetRandomFloat(0.3f, 0.4f);
                        particleParams.startSize = GetRandomFloat(1.5f, 2f);
                        particleParams.rotation = GetRandomFloat(0f, 360f);
                        particleParams.angularVelocity = GetRandomFloat(0f, 360f);
                        particleParams.startColor = ColorAlpha(trackData.normalColor);
                        ParticleManager.ptr.SmokeParticles(particleParams, 1);
                    }
                }
            }
            // The rest of the step is boost effects only.
            if (!car.IsBoosting())
            {
                return;
            }
            // On odd steps, one exhaust puff is emitted at each fire point using Random.Range
            // rather than the shared table. Each puff gets a grey shade of 0.15–0.35 and an alpha
            // of 0.4–0.9 before fading, and drifts sideways along the car's right axis.
            if (frameCount % 2 == 1)
            {
                float shade = Random.Range(0.15f, 0.35f);
                float a = Random.Range(0.4f, 0.9f);
                particleParams.position = fireLeft.position;
                particleParams.velocity = car.transform.right * Random.Range(-5f, 5f);
                particleParams.startLifetime = Random.Range(0.2f, 0.35f);
                particleParams.startSize = Random.Range(2f, 2.5f);
                particleParams.rotation = Random.Range(0f, 360f);
                particleParams.angularVelocity = Random.Range(0f, 180f);
                particleParams.startColor = ColorAlpha(new Color(shade, shade, shade, a));
                ParticleManager.ptr.SmokeParticles(particleParams, 1);
                particleParams.position = fireRight.position;
                particleParams.velocity = car.transform.right * Random.Range(-5f, 5f);
                particleParams.startLifetime = Random.Range(0.2f, 0.35f);
                particleParams.startSize = Random.Range(2f, 2.5f);
                particleParams.rotation = Random.Range(0f, 360f);
                particleParams.angularVelocity = Random.Range(0f, 180f);
                shade = Random.Range(0.15f, 0.35f);
                a = Random.Range(0.4f, 0.9f);
                particleParams.startColor = ColorAlpha(new Color(shade, shade, shade, a));
                ParticleManager.ptr.SmokeParticles(particleParams, 1);
            }
            if (!isNitroLocal)
            {
                FireNitro(fireLeft, nitroIndex);
                FireNitro(fireRight, nitroIndex);
            }
        }
    }

    /// <summary>
    /// Emits one nitro effect at trans, moving with 60% of the rigidbody's velocity at that point.
    /// </summary>
    private void FireNitro(Transform trans, int nitroIdx)
    {
        ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams();
        emitParams.velocity = car.carRigidBody.GetPointVelocity(trans.position) * 0.6f;
        Vector3 eulerAngles = trans.rotation.eulerAngles;
        // Negating pitch and adding 180 degrees of yaw points the effect exactly opposite the fire
        // transform's forward.
        emitParams.rotation3D = new Vector3(0f - eulerAngles.x, eulerAngles.y + 180f, eulerAngles.z);
        // Multiplying white by alpha scales RGB as well; for example, alpha 0.5 gives (0.5, 0.5,
        // 0.5, 0.5).
        emitParams.startColor = Color.white * alpha;
        emitParams.position = trans.position;
        emitParams.ResetAxisOfRotation();
        Singleton<NitroManager>.Instance.PlayNitro(nitroIdx, emitParams);
    }

    public void LateUpdate()
    {
        if ((Object)visibilityHelper == (Object)null || !visibilityHelper.IsVisible())
        {
            return;
        }
        // The receiver is updated manually each rendered frame, and only while the car is visible.
        if (((Object)shadow != (Object)null) && (null != (Object)_receiverBase))
        {
            _receiverBase.UpdateManual();
        }
    }

    public void OnLand(float value)
    {
        // Landing strength is clamped to 0–1 before it sets the landing sound.
        car.carSounds.PlayLandingHit(Mathf.Clamp01(value));
    }

    public void OnCollisionEnter(Collision col)
    {
        if (visibilityHelper.IsVisible())
        {
            int layer = col.contacts[0].otherCollider.gameObject.layer;
            float impulse = col.impulse.magnitude;
            float minImpulse = 15f;
            // Only impacts with an impulse magnitude above 15 produce sound and particles. Volume
            // is the impulse divided by the car's max speed, weighted 0.6 for the player layer,
            // 0.8 for ground and 0.4 for anything else, and clamped to 1. For example, an impulse
            // of 20 against ground with a max speed of 40 gives 0.4.
            if (impulse > minImpulse)
            {
                if (layer == LayerHelper.playerLayer)
                {
                    car.carSounds.PlayCarHit(Mathf.Clamp01(impulse * 0.6f / car.GetMaxSpeed()));
                }
                else if (layer == LayerHelper.groundLayer)
                {
                    car.carSounds.PlayWorldHit(Mathf.Clamp01(impulse * 0.8f / car.GetMaxSpeed()));
                }
                else
                {
                    car.carSounds.PlayWorldHit(Mathf.Clamp01(impulse * 0.4f / car.GetMaxSpeed()));
                }
                Vector3 pointVelocity = car.carRigidBody.GetPointVelocity(col.contacts[0].point);
                // Spark direction lies 80% of the way from the reversed contact-point velocity
                // toward the contact normal.
                Vector3 hitVelocity = Vector3.Lerp(-pointVelocity, col.contacts[0].normal, 0.8f);
                ParticleManager.ptr.HitParticles(col.contacts[0].point, hitVelocity, pointVelocity);
            }
        }
    }

    public void OnCollisionStay(Collision col)
    {
        if (visibilityHelper.IsVisible() && car.engineRunning)
        {
            // Sparks keep spawning every physics step while in contact with the engine running;
            // here the reversed velocity is normalized before blending, unlike in
            // OnCollisionEnter.
            Vector3 pointVelocity = car.carRigidBody.GetPointVelocity(col.contacts[0].point);
            Vector3 hitVelocity = Vector3.Lerp(-pointVelocity.normalized, col.contacts[0].normal, 0.8f);
            ParticleManager.ptr.HitParticles(col.contacts[0].point, hitVelocity, car.carRigidBody.GetPointVelocity(col.contacts[0].point));
        }
    }
}
