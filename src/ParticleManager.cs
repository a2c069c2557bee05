/*
 * Acts as a scene-wide particle hub: Awake publishes the instance through the static ptr, Start
 * switches nitro and tire-mark effects on, and OnDisable switches them off again, null-checking
 * each singleton first. Callers ask CanEmitSmoke before emitting through SmokeParticles, and
 * HitParticles emits single collision sparks.
 */
using UnityEngine;
using System;

public class ParticleManager : MonoBehaviour
{
	void Awake()
	{
		ptr = this;
	}

	void Start()
	{
		NitroManager.Instance.SetNitrosEnable(true);
		TireMarkManager.Instance.SetTireMarkEnable(true);
	}

	void OnDisable()
	{
		if ( NitroManager.Instance != null )
		NitroManager.Instance.SetNitrosEnable(false);
		
		if ( TireMarkManager.Instance != null )
		TireMarkManager.Instance.SetTireMarkEnable(false);
	}
	
	public static ParticleManager ptr = null;

	public ParticleSystem collisionParticles = null;
	public ParticleSystem smokeParticles = null;
	
	public int maxSmokeCount = 150;

	/// <summary>
	/// Reused by every HitParticles call, which sets all six of the fields it uses each time, so no
	/// values carry over between emits.
	/// </summary>
	private ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams();
	private ParticleSystem.Particle p = new ParticleSystem.Particle();
	
	public bool CanEmitSmoke()
	{
		int aliveParticles = this.smokeParticles.particleCount;
		
		// With maxSmokeCount 150, fewer than 75 live particles always passes, 75 to 112 passes 8
		// times in 10, and 113 or more passes half the time, thinning smoke as the pool fills.
		if (aliveParticles < this.maxSmokeCount * 0.5f)
		{
			return true;
		}
		else if (aliveParticles < this.maxSmokeCount * 0.75f)
		{
			return UnityEngine.Random.Range(0, 10) < 8;
		}
		
		return UnityEngine.Random.Range(0, 10) < 5;
	}
	
	public void HitParticles(Vector3 position, Vector3 forward, Vector3 velocity)
	{
        Vector3 randomVector = UnityEngine.Random.insideUnitSphere;
		forward = UnityEngine.Random.insideUnitSphere.normalized;
		
		emitParams.position = position;
		// Speed is 6 to 12 along a random unit direction, plus 45 percent of the given velocity,
		// and the rotation below faces along the result.
		emitParams.velocity = forward * UnityEngine.Random.Range(6.0f, 12.0f) + velocity * 0.45f;
		emitParams.rotation3D = Quaternion.LookRotation(emitParams.velocity.normalized).eulerAngles;
		emitParams.startSize = UnityEngine.Random.Range(0.25f, 0.55f);
		emitParams.startLifetime = UnityEngine.Random.Range(0.35f, 0.8f);
		emitParams.startColor = Color.yellow;

		this.collisionParticles.Emit(emitParams, 1);
	}
	
	public void SmokeParticles(ParticleSystem.EmitParams particleParams, int count)
	{
		this.smokeParticles.Emit(particleParams, count);
	}
}
