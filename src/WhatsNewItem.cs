/*
 * Fills one entry with a text label and a sprite image, both set through Set.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WhatsNewItem : MonoBehaviour
{
    public TextMeshProUGUI text;
    public Image image;

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Both component references must be assigned, or this throws.
    /// </summary>
    public void Set(string text, Sprite sprite)
    {
        this.text.text = text;
        this.image.sprite = sprite;
    }
}
