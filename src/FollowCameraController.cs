/*
 * Moves and turns a camera on each physics step so that it trails a target transform with
 * smoothing.
 */
using UnityEngine;

public class FollowCameraController : MonoBehaviour
{
    public Transform target;

    [Tooltip("How closely the camera follows the car's position. The lower the value, the more the camera will lag behind.")]
    public float cameraStickiness = 10f;

    [Tooltip("How closely the camera matches the car's velocity vector. The lower the value, the smoother the camera rotations, but too much results in not being able to see where you're going.")]
    public float cameraRotationSpeed = 5f;

    public Vector3 cameraOffset = new Vector3(0f, 3f, -8f);

    public Vector3 lookOffset = new Vector3(0f, 0f, 0f);

    [Range(0f, 1f)]
    public float forwardLookLerp = 0.5f;

    private void Awake()
    {
    }

    private void FixedUpdate()
    {
        if (!(null == target))
        {
            // The offset is applied along the camera's own forward axis and world up, not along
            // the target's axes.
            Vector3 vector = target.position + base.transform.forward * cameraOffset.z + new Vector3(0f, cameraOffset.y, 0f);
            // The lerp factor is stickiness times the step; for example, 10 × 0.02 closes 0.2 of
            // the gap per step, and factors of 1 or more snap to the goal.
            base.transform.position = Vector3.Lerp(base.transform.position, vector, cameraStickiness * Time.fixedDeltaTime);
            // The look direction blends the target's forward with the camera-to-target direction
            // by forwardLookLerp, so 0 looks along the target's forward.
            Quaternion quaternion = Quaternion.LookRotation(Vector3.Lerp(target.forward, (target.position - base.transform.position).normalized, forwardLookLerp));
            quaternion = Quaternion.Slerp(base.transform.rotation, quaternion, cameraRotationSpeed * Time.fixedDeltaTime);
            base.transform.rotation = quaternion;
        }
    }
}
