using UnityEngine;

public class ScrollTest : MonoBehaviour
{
    public Transform content;

    public float speed = -10f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Moves the content by speed units per second regardless of frame rate; the default of -10
        // scrolls it downward.
        content.localPosition += new Vector3(0, speed * Time.deltaTime, 0);
    }
}
