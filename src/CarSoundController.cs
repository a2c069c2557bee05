// GENERATED SKELETON (game car) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class CarSoundController : UnityEngine.MonoBehaviour
{
    public virtual void mute() { }
    public virtual void PlayCarHit(float a0) { }
    public virtual void PlayLandingHit(float a0) { }
    public virtual void PlayWorldHit(float a0) { }
    public virtual void recoverSound() { }
    public CarSoundsShared sharedSounds;
}
