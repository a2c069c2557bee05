// Popup content for text input: the prompt label above PopupController's input field.
using UnityEngine;
using UnityEngine.UI;

public class InputPopupHelper : MonoBehaviour
{
    public Text text;
}
