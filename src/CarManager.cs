using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Linq;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class CarManager : MonoBehaviour
{
    public bool EditMode;

    private CarConfigs _carConfigs;
    public bool needSkipToGarage;
    public Dictionary<CarPart, string> partNames = new Dictionary<CarPart, string>();
    public static string startingCar = "2.Datsun";
    public static string baseCar = "BaseCar";
    public static event Action<string> OnCarUnlocked;
    public static CarManager Instance
    {
        get;
        private set;
    }

    private void Awake()
    {
        if(Instance == null)
        {
            EditMode = false;
            Instance = this;

            partNames.Add(CarPart.ENGINE, "Engine");
            partNames.Add(CarPart.TRANSMISSION, "Turbo");
            partNames.Add(CarPart.EXHAUST, "Transmission");
            partNames.Add(CarPart.NITROUS, "Nitrous");
            partNames.Add(CarPart.BODY, "Tires");

            CloudPlayerPrefs.OnLoaded += OnCloudLoad;
            _carConfigs = BundleLoadManager.Instance.LoadAsset<CarConfigs>("CarConfigs", true);
        }
    }

    private void OnDestroy()
    {
        CloudPlayerPrefs.OnLoaded -= OnCloudLoad;
    }

    [Serializable]
    public class CarPartDef
    {
        public string car;
        public CarPart part;
        public bool isNew;
        public bool carUnlocked;

        public CarPartDef(string car, CarPart part)
        {
            this.car = car;
            this.part = part;
            this.Refresh ();
        }

        public CarPartDef (string car, CarPart part , bool isNew , bool carUnlocked)
        {
            this.car = car;
            this.part = part;
            this.isNew = isNew;
            this.carUnlocked = carUnlocked;
        }

        public void Refresh()
        {
            List<CarPart> parts = CarManager.Instance.GetCarParts (car);

            isNew = !parts.Contains (part);
            carUnlocked = isNew && parts.Count == 4;
        }

        public SimpleJson.JsonObject ToJson ()
        {
            SimpleJson.JsonObject json = new SimpleJson.JsonObject();

            json ["car"] = car;
            json ["part"] = (int)part;
            json ["isDuplicate"] = !isNew;
            json ["carUnlocked"] = carUnlocked;
            json ["coins"] = isNew ? 0 : CarManager.Instance.GetCarByName (car).unlockPartPrice * 5;

            return json;
        }
    
    }

    public int CarCount
    {
        get
        {
            return _carConfigs.carInfos.Count;
        }
    }

	void OnCloudLoad (CloudPlayerPrefs prefs)
	{
		if (prefs.IsShared)
		{
			if (CheckCarConfigs())
			{
				_carConfigs.OnCloudLoad ();
			}
		}
		else
		{
            ResetPreviousCar ();
        }
    }

    public int GetUnlockedCarCount()
    {
        var carNames = GetCarNames();
        int unlockedCarCount = 0;
        foreach (var carName in carNames)
        {
            var carParts = GetCarParts(carName);
            if (carParts.Count >= 5)
            {
                unlockedCarCount++;
            }
        }
        return unlockedCarCount;
    }

    private bool CheckCarConfigs()
    {
        if(null == _carConfigs)
        {
            _carConfigs = BundleLoadManager.Instance.LoadAsset<CarConfigs>("CarConfigs", true);
        }

        if (null == _carConfigs)
        {
            Debug.LogException(new Exception("_carConfigs is null"));
            return false;
        }

        return true;
    }

    public CarInfo GetCar(int index)
    {
        CarInfo result = null;

        if (CheckCarConfigs())
        {
            result = _carConfigs.GetCarByIndex(index);
        }

        if (result == null)
        {
            Debug.LogException(new Exception(string.Format("GetCar error, index is {0}", index)));
        }
        return result;
    }

    public string GetPartName(CarPart partType)
    {
        return partNames [partType];
    }

    public bool IsCarBuilt(int id)
    {
        CarInfo ci = GetCar(id);
        var built = CloudPlayerPrefs.Instance.GetInt(ci.prefabName + "_built", 0) > 0;
        if (GetTotalUpgradeCount(ci.prefabName) > 0)
        {
            built = true;
        }
        return built;
    }

    public int GetUnlockedCarID()
    {
        return CloudPlayerPrefs.Instance.GetInt("unlocked_car_id", 0);
    }

    public void SetUnlockedCarID(int id)
    {
        CloudPlayerPrefs.Instance.SetInt("unlocked_car_id", id);
    }

    public bool CheckForUnlock()
    {
        if(null != MenuTutorialController.Instance && MenuTutorialController.isOpenTrackFiveUnlockCar)
        {
            MenuTutorialController.isOpenTrackFiveUnlockCar = false;
            return false;
        }

        if (GetUnlockedCarID() > 0 || Instance._bIsShowFirstCarBuild)
        {
            Instance._bIsShowFirstCarBuild = false;

            string carName = GetCar(GetUnlockedCarID()).prefabName;
            bool hasAllParts = Instance.GetCarParts(carName).Count >= 5;
            if (!hasAllParts)
            {
                return false;
            }

            ActivityType type = ActivityManager.Instance.GetShowActivity();
            if (ActivityType.None == type || MenuState.MAINMENU != MenuStateController.Instance.CurrentMenuState)
            {
                MenuStateController.Instance.OpenMenu(MenuState.CAR_BUILD);
            }
            return true;
        }
        return false;
    }

    public bool _bIsShowFirstCarBuild = false;

    public ArcadeCarController SpawnCar(string carName, int skin, Vector3 pos, Quaternion rot, ArcadeCarController.CarType type, int nitroIdx = 0 , int tireIdx = 0)
    {
        // load the base car (with all physics calculations)
        GameObject carObj = BundleLoadManager.Instance.LoadPrefab(baseCar, pos, rot, false);
        ArcadeCarController car = carObj.GetComponent<ArcadeCarController>();
        car.carType = type;

        // load the car mesh
        Debug.Log("Trying to instantiate " + carName);
        GameObject storedCarObj = BundleLoadManager.Instance.LoadPrefab(carName, false);
        StoredCar stored = storedCarObj.GetComponent<StoredCar>();
        stored.Init (carName);
        var rb = car.GetComponent<Rigidbody>();
        rb.mass = stored.Mass;

        // find all tires
        car.tires.Clear();

        foreach (var tire in stored.GetComponentsInChildren<TireController>())
        {
            tire.rigidbody = rb;
            tire.car = car;
            car.tires.Add(tire);
        }

        // set all car references
        for (int i = stored.transform.childCount - 1; i >= 0; i--)
        {
            Transform child = stored.transform.GetChild(i);
            child.SetParent(car.transform, false);
        }

        car.carSounds = car.GetComponentInChildren<CarSoundController>();
        car.carSounds.sharedSounds = car.GetComponent<CarSoundsShared>();
        car.model = stored.CarMesh.parent;

        skin = Mathf.Clamp(skin, 0, stored.Skins.Count - 1);

        if (car.carType == ArcadeCarController.CarType.GHOST)
        {
	        if (!GameManager.Instance.Settings.GhostViewMode)
	        {
		        var matGhost = new Material(SceneReferences.Instance.ghostMaterial);
		        var wheelMatGhost = new Material(SceneReferences.Instance.ghostMaterial);
		        var meshes = stored.CarMesh.GetComponentsInChildren<MeshRenderer>();
		        for (int i = 0; i < meshes.Length; i++)
		        {
			        meshes[i].material = matGhost;
		        }

		        foreach (var tire in car.tires)
		        {
			        tire.GetComponentInChildren<MeshRenderer>().sharedMaterial = wheelMatGhost;
		        }
	        }
	        else
	        {
		        var meshes = stored.CarMesh.GetComponentsInChildren<MeshRenderer>();
		        var matGhostDetailed = new Material(meshes[0].material);
		        for (int i = 0; i < meshes.Length; i++)
		        {
			        meshes[i].material = matGhostDetailed;
		        }
	        }
        }

        car.textureName = stored.Skins[skin].uniqueID;
        car.carRenderers = stored.CarMesh.GetComponentsInChildren<MeshRenderer>();

        CarEffectsController e = car.GetComponent<CarEffectsController> ();
        e.rearLeft = car.tires [0];
        e.rearRight = car.tires [1];
        e.visibilityHelper = car.model.GetComponentInChildren<CarVisibilityHelper>();
        e.fireLeft = stored.fireLeft;
        e.fireRight = stored.fireRight;
        e.nitroIndex = nitroIdx;

        e.isNitroLocal = Singleton<NitroManager>.Instance.IsLocalSpace(nitroIdx);
        if (e.isNitroLocal)
        {
            e.fireLocalLeft = Singleton<NitroManager>.Instance.CreateLocalParticle(nitroIdx, e.fireLeft);
            e.fireLocalRight = Singleton<NitroManager>.Instance.CreateLocalParticle(nitroIdx, e.fireRight);

            e.SetLocalFireParticel(false);
        }

        e.tireMarkIndex = tireIdx;
        var generators = car.GetComponentsInChildren<TireMarkGenerator>();
        if (generators.Length > 0)
        {
            generators[0].tire = car.tires[0];
            generators[1].tire = car.tires[1];
        }
        else
        {
            car.TireMarkGenerators[0].tire = car.tires[0];
            car.TireMarkGenerators[1].tire = car.tires[1];
        }
        car.SetStoredCar(stored);
        car.SetCarPositionRaycast (car.transform.position);
        car.model.SetParent(car.interpolateRoot, true);
        for (int i = 0; i < car.tires.Count; i++)
        {
            car.tires[i].transform.SetParent(car.interpolateRoot, true);
        }
        car.GetComponent<MultiplayerCar>().playerName.transform.SetParent(car.interpolateRoot, true);
        Destroy(storedCarObj);
        return car;
    }

    public Sprite GetPartSprite(CarPart partType)
    {
        Sprite result = null;

        if (CheckCarConfigs())
        {
            result = _carConfigs.GetPartSprite((int)partType);
        }

        if (null == result)
        {
            Debug.LogException(new Exception(string.Format("GetPartSprite error, partType is {0}", partType)));
        }
        return result;
    }

    public int GetUpgradeCount(string carName, int slot)
    {
        var json = MyExtensions.GetJson(EconomyHelper.LatestResponse, "cars");
        var carJson = MyExtensions.GetJson(json, carName);
        if (carJson.ContainsKey("upgrades"))
        {
            var upgrades = (SimpleJson.JsonArray)carJson["upgrades"];
            if (upgrades.Count > slot)
            {
                return int.Parse(upgrades[slot].ToString());
            }
        }
        return 0;
    }

    public int GetTotalUpgradeCount(string carName)
    {
        int total = 0;
        for (int i = 0; i < 5; i++)
        {
            total += GetUpgradeCount(carName, i);
        }
        return total;
    }

    public bool HasCarPart(string carName, int slot)
    {
        var json = MyExtensions.GetJson(EconomyHelper.LatestResponse, "cars");
        var carJson = MyExtensions.GetJson(json, carName);
        if (carJson.ContainsKey("parts"))
        {
            var parts = (SimpleJson.JsonArray)carJson["parts"];
            if (parts.Count > slot)
            {
                return (bool)parts[slot];
            }
        }
        return false;
    }

    public bool IsSkinUnlocked(CarInfo storedCar, string skin)
    {
        if (storedCar.GetSkin(storedCar.GetSkinId(skin)).price <= 0)
        {
            return true;
        }

        var json = MyExtensions.GetJson(EconomyHelper.LatestResponse, "cars");
        var carJson = MyExtensions.GetJson(json, storedCar.prefabName);
        if (carJson.ContainsKey("skins"))
        {
            var skins = (SimpleJson.JsonArray)carJson["skins"];
            if (skins.Contains(skin))
            {
                return true;
            }
        }
        return false;
    }

    public CarProperties.Values GetUpgrades(string carName)
    {
        return GetUpgrades(GetCarByName(carName));
    }

    public CarProperties.Values GetUpgrades (string carName , float t)
    {
        return GetUpgrades(GetCarByName(carName) , t);
    }

    public CarProperties.Values GetUpgrades(CarInfo values)
    {
        return new CarProperties.Values
        {
            normalMaxSpeed = Mathf.Lerp(values.defaultValues.normalMaxSpeed, values.maxValues.normalMaxSpeed, Mathf.Clamp01((float)GetUpgradeCount(values.prefabName, 0) / values.speedCount)),
            acceleration = Mathf.Lerp(values.defaultValues.acceleration, values.maxValues.acceleration, Mathf.Clamp01((float)GetUpgradeCount(values.prefabName, 1) / values.accelerationCount)),
            driftFriction = Mathf.Lerp(values.defaultValues.driftFriction, values.maxValues.driftFriction, Mathf.Clamp01((float)GetUpgradeCount(values.prefabName, 2) / values.handlingCount)),
            normalfriction = Mathf.Lerp(values.defaultValues.normalfriction, values.maxValues.normalfriction, Mathf.Clamp01((float)GetUpgradeCount(values.prefabName, 2) / values.handlingCount)),
            turnSpeed = Mathf.Lerp(values.defaultValues.turnSpeed, values.maxValues.turnSpeed, Mathf.Clamp01((float)GetUpgradeCount(values.prefabName, 2) / values.handlingCount)),
            boostMaxSpeed = Mathf.Lerp(values.defaultValues.boostMaxSpeed, values.maxValues.boostMaxSpeed, Mathf.Clamp01((float)GetUpgradeCount(values.prefabName, 3) / values.nitroCount)),
            boostPerSecond = Mathf.Lerp(values.defaultValues.boostPerSecond, values.maxValues.boostPerSecond, Mathf.Clamp01((float)GetUpgradeCount(values.prefabName, 3) / values.nitroCount)),
            offroad = Mathf.Lerp(values.defaultValues.offroad, values.maxValues.offroad, Mathf.Clamp01((float)GetUpgradeCount(values.prefabName, 4) / values.offroadCount))
        };
    }

	public CarProperties.Values GetUpgrades(CarInfo values, float t)
	{
		CarProperties.Values v = new CarProperties.Values();

		float percentage = 0.75f; // how much to impose on default

		v.normalMaxSpeed = Mathf.Lerp(Mathf.Max(0, percentage * values.defaultValues.normalMaxSpeed), values.maxValues.normalMaxSpeed, t);
		v.acceleration = Mathf.Lerp(Mathf.Max(0, percentage * values.defaultValues.acceleration), values.maxValues.acceleration, t);
		v.driftFriction = Mathf.Lerp(Mathf.Max(0, percentage * values.defaultValues.driftFriction), values.maxValues.driftFriction, t);
		v.normalfriction = Mathf.Lerp(Mathf.Max(0, percentage * values.defaultValues.normalfriction), values.maxValues.normalfriction, t);
		v.turnSpeed = Mathf.Lerp(Mathf.Max(0, percentage * values.defaultValues.turnSpeed), values.maxValues.turnSpeed, t);
		v.boostMaxSpeed = Mathf.Lerp(Mathf.Max(0, percentage * values.defaultValues.boostMaxSpeed), values.maxValues.boostMaxSpeed, t);
		v.boostPerSecond = Mathf.Lerp(Mathf.Max(0, percentage * values.defaultValues.boostPerSecond), values.maxValues.boostPerSecond, t);
		v.offroad = Mathf.Lerp(Mathf.Max(0, percentage * values.defaultValues.offroad), values.maxValues.offroad, t);


		return v;
	}

	public bool IsCarUnlocked(string carName)
    {
        if (MultiplayerTestClient.Instance != null)
        {
            return true;
        }
        return GetCarParts(carName).Count >= 5;
    }

    public List<CarPart> GetCarParts(string carName)
    {
        List<CarPart> parts = new List<CarPart>();
        if (HasCarPart(carName, 0))
        {
            parts.Add(CarPart.ENGINE);
        }

        if (HasCarPart(carName, 1))
        {
            parts.Add(CarPart.TRANSMISSION);
        }

        if (HasCarPart(carName, 2))
        {
            parts.Add(CarPart.EXHAUST);
        }

        if (HasCarPart(carName, 3))
        {
            parts.Add(CarPart.NITROUS);
        }

        if (HasCarPart(carName, 4))
        {
            parts.Add(CarPart.BODY);
        }
        return parts;
    }

    public List<CarInfo> GetCarsByLevel(int level)
    {
        List<CarInfo> cars = new List<CarInfo>();

        if (CheckCarConfigs())
        {
            cars = _carConfigs.GetCarsByLevel(level);
        }

        return cars;
    }

    public List<string> GetCarNames()
    {
        List<string> cars = new List<string>();

        if (CheckCarConfigs())
        {
            cars = _carConfigs.GetCarNames();
        }

        if (cars.ListIsNullOrEmpty())
        {
            Debug.LogException(new Exception("GetCarNames is empty."));
        }

        return cars;
    }

    public CarInfo GetCarByName(string carName)
    {
        CarInfo result = null;

        if (CheckCarConfigs())
        {
            result = _carConfigs.GetCarByName(carName);
        }

        if (result == null)
        {
            Debug.LogException(new Exception(string.Format("GetCarByName error, carName is {0}", carName)));
        }
        return result;
    }

    public int GetCarIdByCar(CarInfo car)
    {
        int result = -1;

        if (CheckCarConfigs())
        {
            result = _carConfigs.GetCarIdByCar(car);
        }

        if (-1 == result)
        {
            Debug.LogException(new Exception(string.Format("GetCarIdByCar error, CarInfo is {0}", car)));
        }

        return result;
    }

    public List<CarInfo> SimilarCars(string carName, int count, float difficulty)
    {
        List<CarInfo> result = new List<CarInfo>();

        if (CheckCarConfigs())
        {
            result = _carConfigs.SimilarCars(carName, count, difficulty);
        }

        if (result.ListIsNullOrEmpty())
        {
            Debug.LogException(new Exception(string.Format("SimilarCars error, carName is {0}, count is {1}, difficulty is {2}", carName, count, difficulty)));
        }
        return result;
    }

    public void SetSelectCar(string carName)
    {
        CloudPlayerPrefs.Instance.SetString("selected_car", carName);
    }

    public void SetSelectCar(CarInfo car)
    {
        SetSelectCar(car.prefabName);
    }

    public CarInfo GetSelectedCar()
    {
        string defaultCar = startingCar;
        string myCar = CloudPlayerPrefs.Instance.GetString("selected_car", defaultCar);
        if (!IsCarUnlocked(myCar))
        {
            SetSelectCar(defaultCar);
            myCar = defaultCar;
        }

        return GetCarByName (myCar);
    }

    public void SetPreviousCar (string carName)
    {
        CloudPlayerPrefs.Instance.SetString("previous_car", carName);
    }

    public void ResetPreviousCar()
    {
        CarInfo carInfo = GetSelectedCar ();
        CloudPlayerPrefs.Instance.SetString ("previous_car", carInfo != null ? carInfo.carName : startingCar);
    }

    public CarInfo GetPreviousCar()
    {
        string defaultCar = startingCar;
        string myCar = CloudPlayerPrefs.Instance.GetString("previous_car", defaultCar);
        CloudPlayerPrefs.Instance.SetString("previous_car", myCar);

        return GetCarByName (myCar);
    }

    public int GetPreviousCarID()
    {
        if (CheckCarConfigs())
        {
            return _carConfigs.GetIndexByCarName(CloudPlayerPrefs.Instance.GetString("previous_car", startingCar));
        }
        return 0;
    }

    public CarInfo GetRandomCar()
    {
        if (CheckCarConfigs())
        {
            return _carConfigs.GetRandomCar();
        }
        return null;
    }

    public CarPartDef GetRandomPart()
    {
        if (CheckCarConfigs())
        {
            List<string> cars = _carConfigs.GetLockedCarNamesByLevel(ExperienceManager.Instance.GetExperienceLevel().currentLevel);
            if (cars.Count == 0)
            {
                return null;
            }
            return new CarPartDef(cars[UnityEngine.Random.Range(0, 999) % cars.Count], (CarPart)(UnityEngine.Random.Range(0, 5)));
        }
        return null;
    }

    public enum CarPart
    {
        ENGINE = 0,
        TRANSMISSION = 1,
        EXHAUST = 2,
        NITROUS = 3,
        BODY = 4
    }

    // The parts the career hands out in turn, by their part index.
    public enum CarPartType
    {
        BODY = 0,
        SPOILER = 1,
        EXHAUST = 2,
        WING = 3,
        WHEEL = 4
    }
}
