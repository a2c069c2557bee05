// GENERATED SKELETON (game car) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class TireController : UnityEngine.MonoBehaviour
{
    public static int tireIDCounter;
    public ArcadeCarController car;
    public dynamic contact;
    public virtual float GetCompression() { return default; }
    public virtual TrackData GetTrackData() { return default; }
    public virtual bool IsGrounded() { return default; }
    public UnityEngine.Rigidbody rigidbody;
    public dynamic tireModel;
}
