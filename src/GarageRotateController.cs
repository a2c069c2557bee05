/*
 * Spins a target around its Y axis when the player swipes horizontally with one finger, with
 * inertia and an idle auto-spin. A touch that begins off UI starts a drag, each move sets the
 * speed from the drag distance as a fraction of screen width, and release averages the last five
 * samples into a fling. After release a 3-second timer runs. While it is not negative the speed
 * eases to zero, and after that it eases toward defaultSpeed/100. The car unlock menu state
 * suspends all of it.
 */
using UnityEngine;
using System.Collections.Generic;

public class GarageRotateController : MonoBehaviour {

    /// <summary>
    /// Measured as a fraction of screen width per frame and multiplied by rotateSpeed to give
    /// degrees per frame. With the defaults, the idle target is 10/100 × 100 = 10 degrees per
    /// frame.
    /// </summary>
    private float currentSpeed;
    public float rotateSpeed = 100;
    public float defaultSpeed = 10;
    public Transform target;
    private List<float> inputCache = new List<float>();
    private int inputCacheSize = 5;
    private Vector3 oldPosition;
    private bool rotating = false;
    private float rotateTimer;

    private void Start()
    {
        
    }

    private void Update()
    {
        if (MenuStateController.Instance.GetMenuState() == MenuState.CAR_UNLOCK)
        {
            return;
        }
        //get touches
        for (int i = 0; i < Mathf.Min(Input.touchCount, 1); ++i)
        {
            Touch t = Input.touches[i];

            // Only the began phase is filtered against UI. Move and end phases do nothing in
            // DoRotate or EndRotate unless a drag was started.
            if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(t.fingerId))
            {
                if (t.phase == TouchPhase.Began)
                {
                    StartRotate(t.position);
                }
            }
            if (t.phase == TouchPhase.Stationary || t.phase == TouchPhase.Moved)
            {
                DoRotate(t.position);
            }
            if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
            {
                EndRotate();
            }
        }
        if (!rotating)
        {
            // The timer counts down only while no finger is dragging.
            rotateTimer -= Time.deltaTime;
        }
        if (rotateTimer < 0)
        {
            currentSpeed = Mathf.Lerp(currentSpeed, defaultSpeed / 100, Time.deltaTime);
        }
        else
        {
            currentSpeed = Mathf.Lerp(currentSpeed, 0, Time.deltaTime * 4);
        }
        target.Rotate(new Vector3(0, (currentSpeed *rotateSpeed), 0));
    }

    public void StartRotate(Vector2 posititon)
    {
        inputCache.Clear();
        oldPosition = posititon;
        rotating = true;
        rotateTimer = 3f;
    }

    public void DoRotate(Vector2 position)
    {
        if (rotating)
        {
            Vector3 p = position;
            // Positive when the finger moves left.
            float speed = (oldPosition.x - p.x) / Screen.width;

            inputCache.Add(speed);
            if (inputCache.Count > inputCacheSize)
            {
                inputCache.RemoveAt(0);
            }
            oldPosition = p;
            currentSpeed = speed;
        }
    }

    /// <summary>
    /// Averages the cached samples. A tap with no movement leaves the cache empty, so the fling
    /// speed is 0.
    /// </summary>
    public void EndRotate()
    {
        if (rotating)
        {
            float newSpeed = 0;
            for (int i = 0; i < inputCache.Count; ++i)
            {
                newSpeed += inputCache[i];
            }
            if (inputCache.Count > 0)
            {
                newSpeed = newSpeed / inputCache.Count;
            }
            currentSpeed = newSpeed;
            rotating = false;
            rotateTimer = 3f;
        }
    }
}
