// GENERATED SKELETON (game car physics) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class ArcadeCarController : UnityEngine.MonoBehaviour
{
    public static event Action<ArcadeCarController> OnResetToRoad;
    public CarAIController aiController;
    public float boostAmount;
    public bool boosting;
    public virtual bool CanBotBoost() { return default; }
    public UnityEngine.MeshRenderer[] carRenderers;
    public UnityEngine.Rigidbody carRigidBody;
    public CarSoundController carSounds;
    public ArcadeCarController.CarType carType;
    public virtual bool EngineRunning() { return default; }
    public bool engineRunning;
    public virtual float GetAcceleration() { return default; }
    public virtual float GetMaxSpeed() { return default; }
    public virtual float GetMaxSpeedLimit() { return default; }
    public virtual int GetRaceProgress() { return default; }
    public virtual float GetRoadT(bool a0) { return default; }
    public virtual dynamic GetTrackParameters() { return default; }
    public virtual dynamic GetUsername() { return default; }
    public CarInputController input;
    public UnityEngine.Transform interpolateRoot;
    public virtual bool IsAlphaHidden() { return default; }
    public virtual bool IsBoosting() { return default; }
    public virtual bool IsCustomTireMark() { return default; }
    public virtual dynamic IsCustomTireMarkIndex() { return default; }
    public virtual bool IsDrifting() { return default; }
    public virtual bool IsGhost() { return default; }
    public virtual bool IsGrounded() { return default; }
    public virtual bool IsLocal() { return default; }
    public virtual bool IsPlayer() { return default; }
    public bool isSleeping;
    public virtual bool IsVisible() { return default; }
    public dynamic lapCheck;
    public int lastSplineIndex;
    public UnityEngine.Transform model;
    public MultiplayerCar multiplayerCar;
    public event Action OnBoostStart;
    public virtual void onHideNetError() { }
    public event Action<float> OnLand;
    public virtual void onShowNetError() { }
    public MyPlayer player;
    public virtual void ResetToCheckpoint(bool a0) { }
    public virtual void SetBoost(bool a0) { }
    public virtual void SetCarPositionRaycast(UnityEngine.Vector3 a0) { }
    public virtual void SetDrift(bool a0) { }
    public virtual void SetStoredCar(StoredCar a0) { }
    public virtual void Sleep() { }
    public virtual void StartBoost() { }
    public float steeringInput;
    public int stopBoost;
    public virtual void SwitchToAI() { }
    public virtual void SwitchToGuiderAI() { }
    public virtual void SwitchToHand() { }
    public string textureName;
    public List<dynamic> TireMarkGenerators;
    public List<dynamic> tires;
    public float transformUp;
    public UnityEngine.Vector3 velocity;
    public virtual void WakeUp() { }
    public enum CarType
    {
        GHOST
    }
}
