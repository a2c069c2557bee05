// GENERATED SKELETON (game) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class NitroManager : UnityEngine.MonoBehaviour
{
    public static NitroManager Instance;
    public virtual UnityEngine.ParticleSystem CreateLocalParticle(int a0, dynamic a1) { return default; }
    public virtual CarNitroDef GetCarNitroDef(int a0) { return default; }
    public virtual float GetScaleInGarage(int a0) { return default; }
    public virtual bool HasNitro(int a0) { return default; }
    public virtual void InitNitros(UnityEngine.GameObject a0) { }
    public virtual bool IsLocalSpace(int a0) { return default; }
    public List<dynamic> Nitros;
    public virtual void OnCloudLoad() { }
    public virtual void OnInit() { }
    public virtual void PlayNitro(int a0, UnityEngine.ParticleSystem.EmitParams a1) { }
    public virtual void PlayNitroInGarage(UnityEngine.Transform a0, int a1, UnityEngine.Vector3 a2) { }
    public virtual void SetNitrosEnable(bool a0) { }
}
