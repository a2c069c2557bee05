using UnityEngine;
using UnityEngine.UI;

public class PlayHightlightController : MonoBehaviour {

	public RectTransform highLightItem;
	public float time;
	private float timer = 0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		if (timer >= time)
		{
			timer = 0f;
		}

		// t rises from 0 to just under 1 over time seconds, then restarts. For example, x = -width
		// at t = 0 and x is about 1.64 × width near t = 1.
		float t =  timer / time;
		float x = (Mathf.Sin(t) * Mathf.PI * .5f - 0.5f) * GetComponent<RectTransform>().rect.width * 2f ;
		highLightItem.anchoredPosition = new Vector2(x, 0);
	}
}
