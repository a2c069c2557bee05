// Race camera: follows the target car from behind at offset, looking at it.
using System;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other code reaches whichever camera woke last.
    /// </summary>
    public static CameraController Instance;
    /// <summary>
    /// Raised once, on the frame the camera first picks up the player's car and snaps to it.
    /// </summary>
    public event Action onWakeUp;
    public new Camera camera;
    public Transform target;
    public Vector3 offset = new Vector3(0f, 6f, -10f);
    public float follow = 5f;

    void Awake()
    {
        Instance = this;
        if (camera == null) camera = GetComponent<Camera>();
    }

    // Camera position for a target: behind and above it along its heading.
    public Vector3 GetTargetPos(Transform t)
    {
        Vector3 fwd = t.forward; fwd.y = 0f;
        // A target pointing straight up or down has no flat heading, so world forward is used to
        // keep LookRotation away from a zero vector.
        if (fwd.sqrMagnitude < 0.001f) fwd = Vector3.forward;
        return t.position + Quaternion.LookRotation(fwd.normalized) * offset;
    }

    void LateUpdate()
    {
        // With no target, each frame looks for the player's car; once found, the camera jumps
        // straight to position instead of easing in.
        if (target == null && GameManager.Instance != null && GameManager.Instance.PlayerCar != null)
        {
            target = GameManager.Instance.PlayerCar.transform;
            transform.position = GetTargetPos(target);
            if (onWakeUp != null) onWakeUp();
        }
        if (target == null) return;
        // Eases a fraction of the gap each frame: follow 5 at 60 fps gives t of about 0.083; the
        // clamp stops a long frame from overshooting.
        transform.position = Vector3.Lerp(transform.position, GetTargetPos(target), Mathf.Clamp01(follow * Time.deltaTime));
        transform.rotation = Quaternion.LookRotation(target.position - transform.position);
    }
}
