/*
 * Drives the garage camera. Each frame it looks at a smoothed target point and circles a smoothed
 * origin on an ellipse, while those smoothed points ease toward the transforms that SetTarget
 * picks from GarageCameraPositions for the current menu. In CAR_UNLOCK it instead copies the
 * animation target's position and rotation exactly. The static Instance refers to the most
 * recently awakened controller, which other code uses to call SetTarget.
 */
using UnityEngine;

public class GarageCameraController : MonoBehaviour
{
	public static GarageCameraController Instance = null;

	public Transform target;
	public Transform origin;
	public float radius = 1.5f;

	private float timer;

	private GarageCameraPositions cameraPositions;
	private Vector3 currentTarget;
	private Vector3 currentOrigin;
	private Vector3 currentUp;

	private MenuState currentMenuState = MenuState.MAINMENU;

	void Awake()
	{
		Instance = this;
		cameraPositions = GetComponent<GarageCameraPositions>();
		currentTarget = target.position;
		currentOrigin = origin.position;
		currentUp = target.up;

		// Awake places the camera at the pose the first Update will compute; timer starts at 0,
		// which gives an offset of (radius*0.5, 0, 0).
		transform.rotation = Quaternion.LookRotation(currentTarget - transform.position, currentUp.normalized);
		transform.position = currentOrigin + new Vector3(Mathf.Cos(timer) * radius * 0.5f, Mathf.Sin(timer) * radius * 0.4f, 0f);
	}

	void Start()
	{
		Update();
	}

	public void SetTarget(MenuState menuState)
	{
		// A repeated call with the same state is ignored. Other states only record the state and
		// keep the previous target and origin. CAR_UNLOCK changes only the target, because Update
		// copies that target's pose directly.
		if(menuState != currentMenuState)
		{
			if(menuState == MenuState.GARAGE)
			{
				target = cameraPositions.normalTarget;
				origin = cameraPositions.normalPosition;
			}
			else if(menuState == MenuState.PAINT || menuState == MenuState.UPGRADE)
			{
				target = cameraPositions.paintTarget;
				origin = cameraPositions.paintPosition;
			}
			else if (menuState == MenuState.CAR_UNLOCK)
			{
				target = cameraPositions.animationTarget;
			}
			else if (menuState == MenuState.CAR_BUILD)
			{
				target = cameraPositions.buildTarget;
				origin = cameraPositions.buildPosition;
			}

			currentMenuState = menuState;
		}
	}

	void Update()
	{
		if(currentMenuState == MenuState.CAR_UNLOCK)
		{
			transform.position = target.position;
			transform.rotation = target.rotation;
		}
		else
		{
			// Calculate perfect rotation and look at target
			transform.rotation = Quaternion.LookRotation(currentTarget - transform.position, currentUp.normalized);

			// Move around the target
			timer += Mathf.Clamp(Time.deltaTime * 0.5f, 0f, 0.033f);
			// The orbit is an ellipse in the XY plane with half-width radius*0.5 and half-height
			// radius*0.4, so a radius of 1.5 swings the camera 0.75 sideways and 0.6 up and down.
			// The timer moves half a radian per second, but never more than 0.033 per frame, so a
			// long frame cannot make the orbit jump.
			transform.position = currentOrigin + new Vector3(Mathf.Cos(timer) * radius * 0.5f, Mathf.Sin(timer) * radius * 0.4f, 0f);

			// Move smoothly to the target
			currentOrigin = Vector3.Lerp(currentOrigin, origin.position, Time.deltaTime * 3f);
			currentTarget = Vector3.Lerp(currentTarget, target.position, Time.deltaTime * 3f);
			currentUp = Vector3.Lerp(currentUp, target.up, Time.deltaTime * 2f);
		}
	}
}
