// One wheel of a car: its ground contact under the wheel, the surface there and the spinning wheel model.
using UnityEngine;

public class TireController : MonoBehaviour
{
    public struct Contact
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public static int tireIDCounter;
    public ArcadeCarController car;
    public Rigidbody rigidbody;
    public Transform tireModel;
    public Contact contact;
    public float radius = 0.35f;
    int _id;
    TrackData _trackData;

    void Awake()
    {
        _id = tireIDCounter++;
        if (tireModel == null) tireModel = transform;
    }

    void FixedUpdate()
    {
        UpdateContact();
    }

    void UpdateContact()
    {
        contact.point = transform.position - Vector3.up * radius;
        contact.normal = Vector3.up;
        if (_trackData == null && TrackProperties.Shared != null && TrackProperties.Shared.trackDataContainer != null)
            _trackData = TrackProperties.Shared.GetTrackData((int)TrackProperties.Shared.defaultRoadType);
    }

    // Ghost and replayed cars only turn their wheels by their speed.
    public void DoGhostTireUpdate()
    {
        UpdateContact();
        if (rigidbody != null)
            tireModel.Rotate(Vector3.right, rigidbody.velocity.magnitude / radius * Mathf.Rad2Deg * Time.fixedDeltaTime, Space.Self);
    }

    public bool IsGrounded() { return true; }
    public float GetCompression() { return 0.5f; }
    public TrackData GetTrackData() { return _trackData; }
}
