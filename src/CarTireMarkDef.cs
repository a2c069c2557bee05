// A drift-mark decoration: the trail left by the rear tires while drifting.
using UnityEngine;

public class CarTireMarkDef : DecorateBase
{
    public ParticleSystem tireParticle;
}
