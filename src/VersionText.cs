/*
 * On Awake, writes "version " plus Application.version into the attached TextMeshPro label, if one
 * exists.
 */
using UnityEngine;
using TMPro;

public class VersionText : MonoBehaviour
{
    void Awake()
    {
        TextMeshProUGUI textObj = GetComponent<TextMeshProUGUI>();
        if (textObj != null)
        {
            textObj.text = "version " + Application.version;
        }
    }
}
