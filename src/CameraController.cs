// GENERATED SKELETON (game camera) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class CameraController : UnityEngine.MonoBehaviour
{
    public static CameraController Instance;
    public UnityEngine.Camera camera;
    public virtual UnityEngine.Vector3 GetTargetPos(dynamic a0) { return default; }
    public dynamic offset;
    public event Action onWakeUp;
    public TargetInfoUI target;
}
