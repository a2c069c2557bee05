/*
 * Pulses an Image's alpha each frame with a sine wave. The phase starts at random, so separate
 * glows do not pulse together.
 */
using UnityEngine;

using UnityEngine.UI;

public class ShopGlowController : MonoBehaviour {

    public float minAlpha;
    public float maxAlpha;

    private Image image;
    private float timer;
    public float flickerSpeed = 1.0f;
    private Color c = Color.white;
  
	
    // Use this for initialization
	void Start ()
    {
        image = GetComponent<Image>();
        timer = Random.Range(0, 4.0f);
	}
	
	// Update is called once per frame
	void LateUpdate ()
    {
        timer += Time.deltaTime * flickerSpeed;

        float alpha = maxAlpha - minAlpha;

        // The value swings by half the span around minAlpha. With min 0.2 and max 1 it moves
        // between -0.2 and 0.6.
        float a = minAlpha + (Mathf.Sin(timer) * .5f * alpha);
        c.a = a;

        image.color = c;
	}
}
