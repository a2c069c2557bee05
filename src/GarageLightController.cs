/*
 * Fades and scales a light sprite by the horizontal angle between it and a target, which defaults
 * to the garage camera. It hides the sprite while a physics linecast to the target is blocked.
 * Start caches every child sprite colour and zeroes it. LateUpdate then multiplies the cached
 * colours by fadeT and scales the transform by sizeT on each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class GarageLightController : MonoBehaviour {
    public Transform target;
	public Transform rotateRoot;
	public AnimationCurve angleSize;
	public AnimationCurve angleFade;


	private SpriteRenderer[] renderers;
	private Color[] originalColors;
    private float fadeT = 0f;
    private float sizeT = 0f;

    private bool wasHidden = false;
    private float revealTimer = 0f;

	void Start () {
		renderers = GetComponentsInChildren<SpriteRenderer>();

		List<Color> colors = new List<Color>();
		for(int i=0; i<renderers.Length; i++) {
			colors.Add(renderers[i].color);
		}
		originalColors = colors.ToArray();

		if(target == null) {
			target = GarageCameraController.Instance.transform;
		}

		for(int i=0; i<renderers.Length; i++) {
			// Lights start invisible and only appear once LateUpdate evaluates the curves.
			renderers[i].color = originalColors[i]*0f;
		}
	}

	void LateUpdate () {
        bool isVisible = !Physics.Linecast(transform.position, target.position);
        if (isVisible)
        {
            float angle = GetAngle();
            // Maps the angle onto the curves' input, where 1 means aligned and 0 means 120° or
            // more. For example, 60° gives 0.5.
            float tRaw = 1-(Mathf.Clamp01(angle/120f));
            
            // Reveal if needed
            if(wasHidden) {
                revealTimer += Time.deltaTime;
                if(revealTimer > 1f) wasHidden = false;

                float fadeTarget = angleFade.Evaluate(tRaw);
                float sizeTarget = angleSize.Evaluate(tRaw);
                // revealTimer doubles as the lerp factor, so after reappearing the light eases
                // toward its curve values and snaps to them once a second has passed.
                fadeT = Mathf.Lerp(fadeT, fadeTarget, revealTimer);
                sizeT = Mathf.Lerp(sizeT, sizeTarget, revealTimer);
            } else {
                fadeT = angleFade.Evaluate(tRaw);
                sizeT = angleSize.Evaluate(tRaw);
            }
        }
        else
        {
            revealTimer = 0f;
            wasHidden = true;
            // While blocked, fade and size decay toward 0 by a factor of 5·deltaTime per frame.
            fadeT = Mathf.Lerp(fadeT, 0f, Time.deltaTime * 5f);
            sizeT = Mathf.Lerp(sizeT, 0f, Time.deltaTime * 5f);
        }

		for(int i=0; i<renderers.Length; i++) {
			renderers[i].color = originalColors[i]*fadeT;
		}

		transform.localScale = Vector3.one * sizeT;
		// rotateRoot always faces the target, even while hidden.
		rotateRoot.rotation = Quaternion.LookRotation((target.position-transform.position).normalized);
	}

    public float GetAngle()
    {
        // Compares the light's backward direction with the target's facing, with both flattened
        // onto the horizontal plane. Vector3.Angle returns 0–180°.
        Vector3 forward = -transform.forward;
        forward.y = 0f;

        Vector3 unitToCamera = target.forward;
        Vector3 unitToSelf = (transform.position - target.position).normalized;
        unitToCamera.y = 0f;

        return Vector3.Angle(forward, unitToCamera);
    }
}
