/*
 * Each time it is enabled, refills the quick-phrase list with numbers 1 to 5 and shows from the
 * first.
 */
using UnityEngine;

public class CustomRaceScrollQuickLanaguage : CustomScrollBase {
    void OnEnable() {
        ClearScrollData();
        for(int i = 1; i <= 5; i++) {
            SetScrollData(i);
        }
        SetFirstItem(0);
    }
}
