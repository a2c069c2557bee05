/*
 * Holds the camera position and look-at transforms for each garage view, which
 * GarageCameraController.SetTarget reads. Its Start and Update are empty.
 */
using UnityEngine;

public class GarageCameraPositions : MonoBehaviour
{
	public Transform normalPosition;
	public Transform normalTarget;

	public Transform paintPosition;
	public Transform paintTarget;

	public Transform buildPosition;
	public Transform buildTarget;

	public Transform animationTarget;

	void Start()
	{

	}

	void Update()
	{

	}
}
