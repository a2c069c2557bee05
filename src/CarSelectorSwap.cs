// Garage car carousel: shows one car's garage model, name and level at a time, steps through all cars, previews paint jobs, switches the garage between its owned and locked menus and makes an owned car the selected one.
using I2.Loc;
using TMPro;
using UnityEngine;

public class CarSelectorSwap : MonoBehaviour
{
    public GarageController garage;
    public Transform carRoot;
    public TextMeshProUGUI carName;
    public TextMeshProUGUI carLevel;

    int _index = -1;
    string _shownCar;
    GameObject _model;
    GarageCar _car;

    int Index { get { return _index >= 0 ? _index : CarManager.Instance.GetPreviousCarID(); } }

    public GarageCar GetCurGarageCar()
    {
        return _car;
    }

    // The car on show, owned or not.
    public CarInfo GetSelectedCar()
    {
        return CarManager.Instance.GetCar(Index);
    }

    public void OnNextButton()
    {
        int count = CarManager.Instance.CarCount;
        SelectCar((Index + 1) % count);
        UpdateCarMenu(_index);
    }

    public void OnPreviousButton()
    {
        int count = CarManager.Instance.CarCount;
        SelectCar((Index - 1 + count) % count);
        UpdateCarMenu(_index);
    }

    public void SelectCar(int id)
    {
        _index = Mathf.Clamp(id, 0, CarManager.Instance.CarCount - 1);
        CarInfo car = GetSelectedCar();
        CarManager.Instance.SetPreviousCar(car.prefabName);
        ShowCar(car);
    }

    // Shows car id and opens the garage's normal menu for an owned car, its unlock menu otherwise.
    public void UpdateCarMenu(int id)
    {
        if (id != _index || _model == null) SelectCar(id);
        CarInfo car = GetSelectedCar();
        // The level is how far the car is upgraded, out of all its upgrades.
        carName.text = ScriptLocalization.Get(car.carDisplayName);
        carLevel.text = ScriptLocalization.Get("LEVEL") + " " + CarManager.Instance.GetTotalUpgradeCount(car.prefabName) + "/" + car.TotalUpgradeCount;
        if (garage == null) return;
        if (CarManager.Instance.IsCarUnlocked(car.prefabName)) garage.SetNormalMenu();
        else
        {
            garage.SetLockMenu();
            garage.unlockRoot.GetComponent<CarUnlockMenuController>().UpdateParts(car.prefabName);
        }
    }

    public void UpdateCurrent()
    {
        UpdateCarMenu(Index);
        UpdateSkin();
    }

    // An owned car on show becomes the car the player races with.
    public void TrySelectCar()
    {
        CarInfo car = GetSelectedCar();
        if (car == null || !CarManager.Instance.IsCarUnlocked(car.prefabName)) return;
        CarManager.Instance.SetSelectCar(car);
        MyPlayer.Me.CarName = car.prefabName;
        MyPlayer.Me.CarSkin = car.GetSelectedSkin().uniqueID;
        MyPlayer.Me.Upgrades = CarManager.Instance.GetUpgrades(car.prefabName);
    }

    public void UpdateSkin()
    {
        CarInfo car = GetSelectedCar();
        if (car != null) UpdateSkin(car.GetSelectedSkin());
    }

    public void UpdateSkin(CarSkinDef skin)
    {
        CarPreviewController.Paint(_model, skin);
    }

    void ShowCar(CarInfo car)
    {
        if (car == null || (_model != null && _shownCar == car.prefabName)) return;
        if (_model != null) Destroy(_model);
        _car = null;
        _shownCar = car.prefabName;
        _model = BundleLoadManager.Instance.LoadPrefab(car.PrefabGarage, false);
        if (_model == null) return;
        _model.transform.SetParent(carRoot != null ? carRoot : transform, false);
        _model.transform.localPosition = Vector3.zero;
        _model.transform.localRotation = Quaternion.identity;
        _car = _model.GetComponent<GarageCar>();
        UpdateSkin();
    }
}
