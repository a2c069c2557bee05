/*
 * Holds part icons and an ordered list of car infos as an asset, and answers lookups by name,
 * index and required level. A car's position in the list serves as its id. Name lookups fall back
 * to the first car when nothing matches, and CarValues keeps a car's tuning values.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarConfigs : ScriptableObject {

    public List<Sprite> partIcons = new List<Sprite>();
    public List<CarInfo> carInfos = new List<CarInfo>();


    public Sprite GetPartSprite(int index)
    {
        return partIcons[index];
    }

    public List<CarInfo> GetCarsByLevel(int level)
    {
        List<CarInfo> carsByLevel = new List<CarInfo>();
        for (int i = 0; i < carInfos.Count; i++)
        {
            if (carInfos[i].requiredLevel == level)
            {
                carsByLevel.Add(carInfos[i]);
            }
        }

        return carsByLevel;
    }

    public List<string> GetLockedCarNamesByLevel(int level)
    {
        List<string> carsByLevel = new List<string>();
        for (int i = 0; i < carInfos.Count; i++)
        {
            // Locked means the car's required level is above the given level, whereas
            // GetCarsByLevel keeps only exact matches.
            if (carInfos[i].requiredLevel > level)
            {
                carsByLevel.Add(carInfos[i].carName);
            }
        }

        return carsByLevel;
    }

    public List<string> GetCarNames()
    {
        List<string> names = new List<string>();
        for (int i = 0; i < carInfos.Count; i++)
        {
            names.Add(carInfos[i].carName);
        }

        return names;
    }

    public int GetCarIdByCar(CarInfo car)
    {
        return carInfos.IndexOf(car);
    }

    public int GetIndexByCarName(string carName)
    {
        for (int i = 0; i < carInfos.Count; i++)
        {
            if (carInfos[i].carName == carName)
            {
                return i;
            }
        }

        // A missing name also yields 0, the first car's index, so a caller can't tell a miss from
        // the first car.
        return 0;
    }

    public CarInfo GetCarByName(string carName)
    {
        for (int i = 0; i < carInfos.Count; i++)
        {
            if (carInfos[i].carName == carName)
            {
                return carInfos[i];
            }
        }

        return carInfos[0];
    }

    public CarInfo GetCarByIndex(int index)
    {
        // Out-of-range indexes are clamped: -3 gives the first car, and 99 with ten cars gives the
        // last.
        return carInfos[Mathf.Clamp(index, 0, carInfos.Count - 1)];
    }

    public CarInfo GetRandomCar()
    {
        return carInfos[Random.Range(0, carInfos.Count)];
    }

    public void OnCloudLoad()
    {
        foreach (CarInfo carInfo in carInfos)
        {
            carInfo.LoadFromShared();
        }
    }

    //difficulty 0 very easy, 1 very hard
    public List<CarInfo> SimilarCars(string carName, int count, float difficulty)
    {
        CarInfo primaryCar = GetCarByName(carName);
        int index = carInfos.IndexOf(primaryCar);
        // Trace with ten cars and the named car at index 5: difficulty 0 gives start 3 and end 7.
        // Difficulty 1 gives start 5, which equals the index, so the end widens to 8. Start never
        // exceeds Count - 3. Picks are independent, so duplicates and the named car itself can
        // come back.
        int indexStart = Mathf.Clamp((int)(index - (1 - difficulty) * 2f), 0, carInfos.Count - 1 - 2);
        int indexEnd = Mathf.Min(index + 2, carInfos.Count - 1);
        if (indexStart == index)
        {
            indexEnd = Mathf.Min(index + 3, carInfos.Count - 1);
        }
        List<CarInfo> similarCars = new List<CarInfo>();
        for (int i = 0; i < count; i++)
        {
            // Random.Range with ints excludes its upper bound, so indexEnd + 1 is used to make the
            // end reachable.
            similarCars.Add(carInfos[Random.Range(indexStart, indexEnd + 1)]);
        }

        return similarCars;
    }

    public CarInfo GetCarInfoByName(string carName)
    {
        foreach (CarInfo car in carInfos)
        {
            if (car.carName == carName)
            {
                return car;
            }
        }

        return carInfos[0];
    }
}

/// <summary>
/// Eight tuning values, each shown in the inspector as a 0 to 1 slider and starting at 0.5.
/// </summary>
[System.Serializable]
public class CarValues
{
    [Range(0, 1)]
    public float acceleration = .5f;
    [Range(0, 1)]
    public float normalMaxSpeed = .5f;
    [Range(0, 1)]
    public float boostMaxSpeed = .5f;
    [Range(0, 1)]
    public float turnSpeed = .5f;
    [Range(0, 1)]
    public float normalfriction = .5f;
    [Range(0, 1)]
    public float driftFriction = .5f;
    [Range(0, 1)]
    public float boostPerSecond = .5f;
    [Range(0, 1)]
    public float offroad = .5f;
}
