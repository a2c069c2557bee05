// Sounds shared by every car (impacts and landings), on the car's base object.
using UnityEngine;

public class CarSoundsShared : MonoBehaviour
{
    public AudioClip carHit;
    public AudioClip worldHit;
    public AudioClip landingHit;
}
