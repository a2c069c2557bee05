/*
 * Shows one quick-chat phrase, using the key "ROOM_WORDS" plus the boxed int data; for example, 3
 * gives "ROOM_WORDS3".
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class CustomRaceQuickLanaguageItem : CustomScrollItem {
    public Text qucikLanaguageText;

    public override void SetData(object data) {
        qucikLanaguageText.text = ScriptLocalization.Get("ROOM_WORDS" + ((int)data));
    }
}
