// The blob shadow under a car, faded with the car.
using UnityEngine;

public class CarShadow : MonoBehaviour
{
    public void SetAlpha(float a)
    {
        var r = GetComponent<MeshRenderer>();
        if (r == null || r.material == null) return;
        Color c = r.material.color;
        c.a = a;
        r.material.color = c;
    }
}
