/*
 * Shows a garage display car that bobs briefly after each enable and can show one nitro effect and
 * one tire-mark effect, chosen by index. SetNitro and SetTire each clear their own effect first,
 * then fetch a definition from the NitroManager or TireMarkManager singleton. FixedUpdate then
 * emits world-space nitro and tire marks on every physics step while their flags are set.
 * Local-space nitro is instead spawned once as child particles. OnDisable clears both effects, so
 * a re-enabled car starts with none.
 */
using UnityEngine;
using System.Collections.Generic;

public class GarageCar : MonoBehaviour
{
    public Transform		carMesh;
    public GameObject		carWindows;
    public GameObject		carLights;
    public GameObject		carSkin;

    /// <summary>
    /// The bob moves carMesh's parent rather than the mesh, so this parent must exist.
    /// </summary>
    private Transform		target;
    /// <summary>
    /// Captured once in Awake, so every bob is an offset from the parent's starting local position.
    /// </summary>
    private Vector3 		originalPosition;
    private float			sineTimer = 0;
    private float			amplitude = 0;
    private float 			suspensionHeight = 0.1f;
    private float			offset = 1.8f;
    private float 			speed = 13;
    private float 			dampen = 0.2f;

    public GameObject carNitroLeft;
    public GameObject carNitroRight;
    private bool	  isLocalNitro;
    private bool 	  showNitro;
    private CarNitroDef curNitroDef;

    public GameObject carTireLeft;
    public GameObject carTireRight;
    private bool 	  showTire;
    private CarTireMarkDef curTireDef;

    public List<GarageTireController> tireControllers = new List<GarageTireController>();

    void Awake()
    {
        target = carMesh.parent;
        originalPosition = target.localPosition;
    }

    void Start()
    {

    }

    void OnEnable()
    {
        // Restarting the phase and amplitude replays the same bob on every enable. With amplitude
        // 0.1 decaying at 0.2 per second, it lasts 0.5 s, about 13 × 0.5 / 2π ≈ 1 sine cycle.
        sineTimer = offset;
        amplitude = suspensionHeight;
    }

    void OnDisable()
    {
        CleanNitro();
        CleanTire();
    }

    void Update()
    {
        sineTimer += Time.deltaTime * speed;
        float yPos = Mathf.Sin(sineTimer) * amplitude;
        // The decay runs after yPos is computed, and the clamp stops amplitude from going
        // negative, which would invert the sine.
        amplitude -= Time.deltaTime * dampen;
        if (amplitude <= 0) {
            amplitude = 0;
        }
        target.localPosition = originalPosition + new Vector3(0f, yPos, 0f);
    }

    //----------- Nitro ------------
    public void CleanNitro() {
        showNitro = false;

        if (carNitroLeft != null) {
            Utils.RemoveChildren(carNitroLeft.transform);
        }
        if (carNitroRight != null) {
            Utils.RemoveChildren(carNitroRight.transform);
        }

        // Called on every clear, so world-space nitro is off until SetNitro turns it on again.
        NitroManager.Instance.SetNitrosEnable(false);
    }

    private void SetNitroScale(float scale) {
        carNitroLeft.transform.localScale = Vector3.one * scale;
        carNitroRight.transform.localScale = Vector3.one * scale;
    }

    public void SetNitro(int nitroIdx) {
        CleanNitro();

        // If either anchor is missing, the earlier CleanNitro leaves nitro fully off.
        if (carNitroLeft == null || carNitroRight == null) {
            return;
        }

        showNitro = true;

        curNitroDef = NitroManager.Instance.GetCarNitroDef(nitroIdx);
        isLocalNitro = NitroManager.Instance.IsLocalSpace(nitroIdx);
        // World-space emission is enabled only for non-local nitro. Local nitro is instead spawned
        // as particles parented to each anchor.
        NitroManager.Instance.SetNitrosEnable(!isLocalNitro);
        if (isLocalNitro) {
            ParticleSystem leftNitro = NitroManager.Instance.CreateLocalParticle(3, carNitroLeft);
            // Moves the spawned particles and their children onto the "MenuGarage" layer.
            U2.Utils.SetAllChildrenLayer(leftNitro.gameObject, "MenuGarage");
            ParticleSystem rightNitro = NitroManager.Instance.CreateLocalParticle(3, carNitroRight);
            U2.Utils.SetAllChildrenLayer(rightNitro.gameObject, "MenuGarage");

            // Local nitro uses a per-index garage scale. The world-space branch resets the scale
            // to 1, so a previous local scale does not carry over.
            SetNitroScale(NitroManager.Instance.GetScaleInGarage(nitroIdx));
        } else {
            SetNitroScale(1f);
        }
    }

    //----------- TireMark ------------
    public void CleanTire() {
        showTire = false;

        TireMarkManager.Instance.SetTireMarkEnable(false);
    }

    public void SetTire(int tireIdx) {
        // Like SetNitro, a missing anchor leaves tire marks disabled after the clear.
        CleanTire();

        if (carTireLeft == null || carTireRight == null) {
            return;
        }

        showTire = true;

        curTireDef = TireMarkManager.Instance.GetCarTireMarkDef(tireIdx);
        TireMarkManager.Instance.SetTireMarkEnable(true);
       
    }


    void FixedUpdate()
    {
        // Only world-space nitro is emitted per step. Emission direction is each anchor's backward
        // vector, the negated forward.
        if (showNitro && curNitroDef && !isLocalNitro) {
            NitroManager.Instance.PlayNitroInGarage(carNitroLeft.transform, curNitroDef.uniqueID, carNitroLeft.transform.forward * -1.0f);
            NitroManager.Instance.PlayNitroInGarage(carNitroRight.transform, curNitroDef.uniqueID, carNitroRight.transform.forward * -1.0f);
        }

        // Runs independently of nitro, but GarageManager clears one effect whenever it selects the
        // other.
        if (showTire && curTireDef) {
            TireMarkManager.Instance.PlayTireMarkInGarage(carTireLeft.transform, curTireDef.uniqueID, carTireLeft.transform.forward * -1.0f);
            TireMarkManager.Instance.PlayTireMarkInGarage(carTireRight.transform, curTireDef.uniqueID, carTireRight.transform.forward * -1.0f);
        }
    }
}
