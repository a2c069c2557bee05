// Popup content for buying a paint or decoration: text, colour swatch with pattern, and the painted car preview.
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PaintPopupHelper : MonoBehaviour
{
    public TextMeshProUGUI descriptionText;
    public TextMeshProUGUI nameText;
    public Image baseColor;
    public Image pattern;
    public CarPreviewController carPreview;

    public void SetInfo(string text, CarSkinDef skin)
    {
        Set(text, skin.friendlyName, skin.baseColor, skin.patternSprite, skin.patternColor);
    }

    public void SetInfo(string text, DecorateBase decorate)
    {
        Set(text, decorate.friendlyName, decorate.baseColor, decorate.patternSprite, decorate.patternColor);
    }

    public void SetCar(string carName, int skinID)
    {
        carPreview.UpdateCar(carName, skinID);
    }

    private void Set(string text, string friendlyName, Color color, Sprite patternSprite, Color patternColor)
    {
        descriptionText.text = text;
        nameText.text = ScriptLocalization.Get(friendlyName);
        baseColor.color = color;
        // Like the skin tiles, a skin without a pattern hides the pattern layer.
        pattern.gameObject.SetActive(patternSprite != null);
        if (patternSprite != null)
        {
            pattern.sprite = patternSprite;
            pattern.color = patternColor;
        }
    }
}
