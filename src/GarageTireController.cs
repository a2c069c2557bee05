/*
 * Rolls a wheel model to match how far its transform moved along its forward axis, only while the
 * menu is in CAR_UNLOCK or PAINT. It also swaps the tire and colour materials.
 */
using UnityEngine;
using System.Collections.Generic;

public class GarageTireController : MonoBehaviour {
    public Transform rotateRoot;
    public GameObject tireMesh;
    public List<GameObject> colorMeshes = new List<GameObject>();

    //spin
    public float rotateMult = 60;
    public float tireRadius =1f;
    private float circleLength;

    private Vector3 oldPosition;

    void Start()
    {
        circleLength =  2 * Mathf.PI * tireRadius;
        oldPosition = transform.position;
    }

    void Update()
    {
    }

    public void UpdateMaterials(Material tireMaterial, Material colorMaterial)
    {
        tireMesh.GetComponent<MeshRenderer>().sharedMaterial = tireMaterial;
        // Every listed colour mesh gets the same material, and each must have a MeshRenderer.
        for (int i = 0; i < colorMeshes.Count; i++)
        {
            colorMeshes[i].GetComponent<MeshRenderer>().sharedMaterial = colorMaterial;
        }
    }

    private bool IsWheelRotate() {
        return MenuStateController.Instance.IsMenu(MenuState.CAR_UNLOCK) || MenuStateController.Instance.IsMenu(MenuState.PAINT);
    }

    void LateUpdate() {
        if (IsWheelRotate()) {
            Vector3 position = transform.position;
            Vector3 shiftPosition = position - oldPosition;
            // oldPosition updates only while rotating, so the first frame back in those menus
            // applies any movement made meanwhile.
            oldPosition = position;
            float forwardShift = Vector3.Dot(transform.forward, shiftPosition);
            // Converts forward distance into degrees as distance / circumference × 360. With
            // radius 1, moving 0.5 gives 0.5 / 6.283 × 360 ≈ 28.6° around local Z.
            float rotateSpeed = (forwardShift / circleLength) * Mathf.PI * 2 * Mathf.Rad2Deg;
            rotateRoot.localRotation *= Quaternion.Euler(new Vector3(0f, 0f, rotateSpeed));
        }
    }
}
