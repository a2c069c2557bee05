// Popup content shown while waiting for the server: a message and a turning spinner.
using UnityEngine;
using UnityEngine.UI;

public class WaitForServerPopup : MonoBehaviour
{
    public Text text;
    public Transform spinner;
    public float spinSpeed = 270f;

    void Update()
    {
        // Unscaled, so the spinner keeps turning while the game is paused.
        spinner.Rotate(new Vector3(0f, 0f, -spinSpeed * Time.unscaledDeltaTime));
    }
}
