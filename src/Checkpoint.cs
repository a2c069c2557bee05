// A checkpoint gate of the track; a car passes it by coming within radius of it (lap counting: LapCheck).
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    public float radius = 15f;
}
