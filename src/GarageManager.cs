/*
 * Switches the garage between its normal camera and a review camera when CarDecorateController
 * raises events. In review mode it drives carModeRoot around a loop of waypoints from tireManager.
 * Nitro and tire selection exclude each other: each clears the other effect on the current car and
 * turns tire road marks on or off. FixedUpdate moves the car only while review is active and
 * waypoints exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class GarageManager : MonoBehaviour
{
    public static GarageManager Instance { get; private set; }

    public CarSelectorSwap carSelector;

    public Camera CarReview;
    public GameObject carModeRoot;

    public TireGarageManager tireManager;
    public GameObject tireMap;

    public GameObject GarageCamera;

    private GarageCar CurCar {
        // Resolved on each access, so calls always hit the car currently selected in carSelector.
        get { return carSelector.GetCurGarageCar(); }
    }

    public float carSpeed = 20f;
    public bool isLookAtCar = false;
    private List<Transform> tirePoint;

    private bool doReview = false;
    private bool isShowTireOnRoad = false;
    private int targetIdx;

    void Awake()
    {
        // Only the first instance subscribes to the events and hides tireMap.
        if (!Instance)
        {
            Instance = this;
            CarDecorateController.OnCarPaint += OnCarReview;
            CarDecorateController.OnSelectNitro += OnSelectNitro;
            CarDecorateController.OnSelectTire += OnSelectTire;
            tireMap.SetActive(false);
        }
    }

    void OnDestroy() {
        Instance = null;
        CarDecorateController.OnCarPaint -= OnCarReview;
        CarDecorateController.OnSelectNitro -= OnSelectNitro;
        CarDecorateController.OnSelectTire -= OnSelectTire;
    }

    void OnSelectNitro(int id) {
        CurCar.SetNitro(id);
        CurCar.CleanTire();
        OnShowTireRoad(false);
    }

    void OnSelectTire(int id) {
        CurCar.SetTire(id);
        CurCar.CleanNitro();
        OnShowTireRoad(true);
    }


    private void CleanTireRoad() {
        isShowTireOnRoad = false;
        tireManager.EndTire();
        tireManager.CleanTire();
    }

    private void OnShowTireRoad(bool isShow) {
        // Turning road marks off also ends and clears any current marks. Turning them on takes
        // effect only through AutoMoveCar.
        isShowTireOnRoad = isShow;
        if (!isShow) {
            CleanTireRoad();
        }
    }

    private void OnCarReview(bool isShow)
    {
        if (isShow) {
            // The car is reset to the loop start before the tire followers are attached to its
            // tire anchors.
            ResetCarStatus();
            tireManager.SetFollow(CurCar.carTireLeft.transform, CurCar.carTireRight.transform);
        }

        // Both entering and leaving review clear nitro, tire marks and road marks, so review
        // always starts with no effect.
        CurCar.CleanTire();
        CurCar.CleanNitro();
        CleanTireRoad();

        doReview = isShow;
        tireMap.SetActive(isShow);
        GarageCamera.SetActive(!isShow);
        CarReview.gameObject.SetActive(isShow);
    }

    private void ResetCarStatus()
    {
        // Waypoints are fetched once and reused. At least two are needed, because the car is
        // placed on the first and faces the second.
        if (Utils.ListIsNullOrEmpty(tirePoint))
        {
            tirePoint = tireManager.GetPoints();
        }

        targetIdx = 0;
        Vector3 startPs = tirePoint[targetIdx].position;
        Vector3 startForwardPs = tirePoint[targetIdx + 1].position;

        Transform root = carModeRoot.transform;
        root.transform.position = startPs;
        root.transform.rotation = Quaternion.LookRotation(startForwardPs - carModeRoot.transform.position);

        // Aims the review camera at a point 20 units ahead of the car.
        CarReview.transform.rotation = Quaternion.LookRotation(root.position + root.transform.forward * 20 - CarReview.transform.position);
    }

    void AutoMoveCar()
    {
        if (!doReview || Utils.ListIsNullOrEmpty(tirePoint)) {
            return;
        }

        Transform targetTrans = tirePoint[targetIdx];
        Transform carRoot = carModeRoot.transform;

        // Within 3 units of the current waypoint, the car targets the next one and wraps to index
        // 0 after the last, so it loops.
        if (Vector3.Distance(carRoot.position, targetTrans.position) < 3f)
        {
            targetIdx++;

            if (isShowTireOnRoad) {
                // Each waypoint closes the current mark segment, and a new one starts below
                // whenever tireManager reports it has not started.
                tireManager.EndTire();
            }

            if (targetIdx >= tirePoint.Count)
            {
                targetIdx = 0;
            }

            targetTrans = tirePoint[targetIdx];
        }

        if (isShowTireOnRoad && !tireManager.Started) {
            tireManager.StartTire();
        }

        Quaternion targetRota = Quaternion.LookRotation(targetTrans.position - carRoot.position);

        // The turn rate scales with speed. The default 20 gives a slerp factor of 2·deltaTime,
        // while Translate moves 20 units per second along the car's local forward.
        float carRotateSpeed = (carSpeed / 10);
        carRoot.rotation = Quaternion.Slerp(carRoot.rotation, targetRota, Time.deltaTime * carRotateSpeed);
        carRoot.Translate(Vector3.forward * carSpeed * Time.deltaTime);

        if (isLookAtCar)
        {
            Quaternion targetRotation = Quaternion.LookRotation(carRoot.position + carRoot.transform.forward * 20 - CarReview.transform.position);
            CarReview.transform.rotation = Quaternion.Slerp(CarReview.transform.rotation, targetRotation, Time.deltaTime * 2f);
        }
    }

    void FixedUpdate() {
        AutoMoveCar();
    }
}
