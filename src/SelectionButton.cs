/*
 * Sets up one item button in either a purchase look (price plus a coin or diamond icon) or an
 * equip look (localized EQUIP or EQUIPPED text). Set first resets the attached ButtonHelper to its
 * normal state, then recolors the parts, and finally calls UpdateColors so the helper picks up the
 * new colors.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SelectionButton : MonoBehaviour
{
    public VertexImage bg;
    public Image arrow;
    public TextMeshProUGUI text;
    public Image icon;

    public Sprite coinSprite;
    public Sprite diamondSprite;
    public Sprite equippedSprite;

    public Color purchaseColor;
    public Color equipColor;
    public Color darken;

	void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}

    public void Set(bool purchased, bool equipped, bool rare, int price)
    {
        Debug.Log("selection button set");
        ButtonHelper helper = GetComponent<ButtonHelper>();
        helper.SetTargetState(helper.normalState, 0f);
        helper.Animate(1f);
        if (purchased == false)
        {
            bg.color = purchaseColor;
            // Color multiplication is per channel, so the arrow is the same hue scaled by darken.
            arrow.color = purchaseColor * darken;

            icon.gameObject.SetActive(true);
            if (rare)
            {
                icon.sprite = diamondSprite;
            }
            else
            {
                icon.sprite = coinSprite;
            }
            text.text = price.ToString();
        }
        else
        {
            bg.color = equipColor;
            arrow.color = equipColor * darken;

            icon.sprite = equippedSprite;
            // The equipped sprite is shown only when the item is equipped; otherwise the icon is
            // hidden.
            icon.gameObject.SetActive(equipped);

            if (equipped)
            {
                text.text = I2.Loc.ScriptLocalization.Get("EQUIPPED");
            }
            else
            {
                text.text = I2.Loc.ScriptLocalization.Get("EQUIP");
            }
        }
        helper.UpdateColors();
    }
}
