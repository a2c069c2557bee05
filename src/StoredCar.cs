/*
 * Holds the CarInfo for a car instance and exposes its mass, skins and skin lookup. One of the
 * Init overloads must run before any accessor, because every accessor reads _carInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoredCar : MonoBehaviour
{
    [HideInInspector]
    public bool converted = false;
    [HideInInspector]
    public Transform CarMesh;
    [HideInInspector]
    public Transform fireLeft;
    [HideInInspector]
    public Transform fireRight;
    [HideInInspector]
    public GameObject carSkin;

	public Sprite shadowSprite;

    private CarInfo _carInfo;
    // quality of car selection level
    public int carQuality = 2;

    public float Mass
    {
        get
        {
            return _carInfo.mass;
        }
    }

    public List<CarSkinDef> Skins
    {
        get
        {
            return _carInfo.Skins;
        }
    }

    public CarInfo CarInfo
    {
        get
        {
            return _carInfo;
        }
    }

    public void Init(CarInfo carInfo)
    {
        _carInfo = carInfo;
    }

    /// <summary>
    /// Looks the car up by name through CarManager instead of taking a CarInfo directly.
    /// </summary>
    public void Init(string carName)
    {
        _carInfo = CarManager.Instance.GetCarByName(carName);
    }

    public CarSkinDef GetSkin(string skinName)
    {
        return _carInfo.GetSkin(skinName);
    }
}
