// Applies a paint job's colours to the car body material.
using UnityEngine;

public class CarBaseSkin : MonoBehaviour
{
    public void SetSkin(CarSkinDef skin)
    {
        foreach (var r in GetComponentsInChildren<MeshRenderer>())
            if (r.material != null) r.material.color = skin.baseColor;
    }
}
