// GENERATED SKELETON (game) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class TireMarkManager : UnityEngine.MonoBehaviour
{
    public static TireMarkManager Instance;
    public virtual CarTireMarkDef GetCarTireMarkDef(int a0) { return default; }
    public virtual bool HasTire(int a0) { return default; }
    public virtual void InitTireMark(UnityEngine.GameObject a0) { }
    public virtual void OnCloudLoad() { }
    public virtual void OnInit() { }
    public virtual void PlayTireMark(dynamic a0, UnityEngine.ParticleSystem.EmitParams a1) { }
    public virtual void PlayTireMarkInGarage(UnityEngine.Transform a0, int a1, UnityEngine.Vector3 a2) { }
    public virtual void SetTireMarkEnable(bool a0) { }
    public List<dynamic> TireMark;
}
