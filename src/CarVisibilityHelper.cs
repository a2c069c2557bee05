// Tells whether a car model is on screen (its renderer is visible).
using UnityEngine;

public class CarVisibilityHelper : MonoBehaviour
{
    public bool IsVisible()
    {
        var r = GetComponent<Renderer>();
        return r == null || r.isVisible;
    }
}
