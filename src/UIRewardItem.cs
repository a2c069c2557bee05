/*
 * Fills one reward row from an ItemData. It shows the localized first name, shows the second and
 * third name objects only when their ids are not empty, and loads the icon sprite from the
 * Resources path.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRewardItem : MonoBehaviour
{
    public Text name1Text;
    public GameObject name2Obj;
    public Text name2Text;
    public Image itemIcon;
    public GameObject name3Obj;
    public Text name3Text;

    public void OnInitialized(ItemData itemData)
    {
        name1Text.text = I2.Loc.ScriptLocalization.Get(itemData.nameId1);
        if (string.IsNullOrEmpty(itemData.nameId2))
        {
            name2Obj.SetActive(false);
        }
        else
        {
            name2Obj.SetActive(true);
            name2Text.text = I2.Loc.ScriptLocalization.Get(itemData.nameId2);
        }
        if (string.IsNullOrEmpty(itemData.nameId3))
        {
            name3Obj.SetActive(false);
        }
        else
        {
            name3Obj.SetActive(true);
            name3Text.text = I2.Loc.ScriptLocalization.Get(itemData.nameId3);
        }
        // overrideSprite replaces the Image's sprite. The "as" cast gives null when the load finds
        // no Sprite.
        itemIcon.overrideSprite = Resources.Load(itemData.ResourceData.path, typeof(Sprite)) as Sprite;
    }
}
