// Smooths an object's movement between physics steps; resetting snaps it to its current physics pose.
using UnityEngine;

public class InterpolateController : MonoBehaviour
{
    Vector3 _pos;
    Quaternion _rot;

    void Awake()
    {
        ResetPosition();
        ResetRotation();
    }

    void LateUpdate()
    {
        _pos = Vector3.Lerp(_pos, transform.position, 0.5f);
        _rot = Quaternion.Slerp(_rot, transform.rotation, 0.5f);
    }

    public void ResetPosition() { _pos = transform.position; }
    public void ResetRotation() { _rot = transform.rotation; }
}
