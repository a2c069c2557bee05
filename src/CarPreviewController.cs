// Menu preview of one car (chest, shop, profile, popups): loads the car's garage model under this object, paints the chosen skin and turns it on a turntable unless a fixed angle is set; by default it follows the player's selected car.
using UnityEngine;

public class CarPreviewController : MonoBehaviour
{
    public bool ShowSelectedCar = true;
    public float rotateSpeed = 20f;

    GameObject _car;
    string _carName;
    int _skinID = -1;
    float _angle;
    bool _fixedRotation;

    void OnEnable()
    {
        if (ShowSelectedCar) ShowSelected();
    }

    void Update()
    {
        if (ShowSelectedCar) ShowSelected();
        if (_car == null) return;
        if (!_fixedRotation) _angle = Mathf.Repeat(_angle + rotateSpeed * Time.deltaTime, 360f);
        _car.transform.localRotation = Quaternion.Euler(0f, _angle, 0f);
    }

    void ShowSelected()
    {
        CarInfo car = CarManager.Instance.GetSelectedCar();
        if (car != null) UpdateCar(car.prefabName, car.GetSelectedSkinIndex());
    }

    public void UpdateCar(string carName, int skinID)
    {
        if (_car == null || carName != _carName) InstantiateCar(carName, skinID, false);
        else if (skinID != _skinID)
        {
            _skinID = skinID;
            Paint(_car, CarManager.Instance.GetCarByName(carName).GetSkin(skinID));
        }
    }

    // A reset starts the new model at the front again and drops a fixed angle; otherwise it keeps turning where the last one was.
    public void InstantiateCar(string carName, int skinID, bool resetRotation)
    {
        if (_car != null) Destroy(_car);
        _car = null;
        _carName = carName;
        _skinID = skinID;
        if (resetRotation)
        {
            _angle = 0f;
            _fixedRotation = false;
        }
        CarInfo info = CarManager.Instance.GetCarByName(carName);
        if (info == null) return;
        _car = BundleLoadManager.Instance.LoadPrefab(info.PrefabGarage, false);
        if (_car == null) return;
        _car.transform.SetParent(transform, false);
        _car.transform.localPosition = Vector3.zero;
        _car.transform.localRotation = Quaternion.Euler(0f, _angle, 0f);
        Paint(_car, info.GetSkin(skinID));
    }

    public void SetFixedRotation(float angle)
    {
        _fixedRotation = true;
        _angle = angle;
        if (_car != null) _car.transform.localRotation = Quaternion.Euler(0f, angle, 0f);
    }

    // Paints a garage model: through its skin component, else the body renderers take the base colour.
    internal static void Paint(GameObject car, CarSkinDef skin)
    {
        if (car == null || skin == null) return;
        CarBaseSkin baseSkin = car.GetComponentInChildren<CarBaseSkin>();
        if (baseSkin != null)
        {
            baseSkin.SetSkin(skin);
            return;
        }
        GarageCar garageCar = car.GetComponent<GarageCar>();
        GameObject body = garageCar != null && garageCar.carSkin != null ? garageCar.carSkin : car;
        foreach (MeshRenderer r in body.GetComponentsInChildren<MeshRenderer>())
            if (r.material != null) r.material.color = skin.baseColor;
    }
}
