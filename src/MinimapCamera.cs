using UnityEngine;

public class MinimapCamera : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		GetComponent<Camera>().enabled = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		ArcadeCarController player = GameManager.Instance.PlayerCar;
		
		if(player != null)
		{
			// set minimap camera's position accroding to player
			Vector3 target = player.transform.position;
			// The camera hovers 30 units above the player and looks straight down, aligned with
			// the chase camera's ground heading.
			target.y += 30;
			transform.position = target;
			
			Vector3 forwardXZ = -CameraController.Instance.offset;
			forwardXZ.y = 0;
			forwardXZ.Normalize();
			
			transform.rotation = Quaternion.LookRotation(Vector3.down, forwardXZ);
		}
	}
}
