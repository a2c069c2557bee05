// Nitro meter of the race HUD: three bars with "ready" marks; passes the player's nitro amount to its listeners.
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIBoostHelper : MonoBehaviour
{
    public Image bar1;
    public Image bar2;
    public Image bar3;
    public GameObject bar1Ready;
    public GameObject bar2Ready;
    public GameObject bar3Ready;

    /// <summary>
    /// Nitro from 0 to 1 and whether the car is boosting; UINitrogenCollection splits it into the
    /// three bars.
    /// </summary>
    public event Action<float, bool> nitrogenCollectionCallback;

    private bool boosting;

    void Update()
    {
        // The player car exists only once the race has spawned it.
        if (GameManager.Instance == null || GameManager.Instance.PlayerCar == null)
        {
            return;
        }
        boosting = GameManager.Instance.PlayerCar.boosting;
        SetValue(GameManager.Instance.PlayerCar.boostAmount);
    }

    public void SetValue(float value)
    {
        if (nitrogenCollectionCallback != null)
        {
            nitrogenCollectionCallback(Mathf.Clamp01(value), boosting);
        }
    }
}
