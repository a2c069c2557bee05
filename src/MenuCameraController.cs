/*
 * Sways the menu camera on a small ellipse around its starting position while keeping it aimed at
 * a target.
 */
using UnityEngine;

public class MenuCameraController : MonoBehaviour {
	public Transform target;
	Vector3 origin = Vector3.zero;
	private float timer;
	private float radius = 1.5f;

	void Awake () {
		origin = transform.position;
		transform.rotation = Quaternion.LookRotation(target.position - transform.position);//look at target
		transform.position = origin + new Vector3(Mathf.Cos(timer) * radius * 0.5f, Mathf.Sin(timer) * radius * 0.4f, 0f);
	}
	
	// Update is called once per frame
	void Update () {
		// Aiming before moving uses last frame's position; timer gains 0.5 per second, so a sway
		// over ±0.75 in x and ±0.6 in y repeats about every 12.6 seconds.
		transform.rotation = Quaternion.LookRotation(target.position - transform.position);//look at target
		timer += Time.deltaTime * 0.5f;//swing
		transform.position = origin + new Vector3(Mathf.Cos(timer) * radius * 0.5f, Mathf.Sin(timer) * radius * 0.4f, 0f);
	}
}
