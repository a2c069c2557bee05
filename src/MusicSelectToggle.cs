/*
 * Keeps a race-music toggle in step with a stored flag keyed "RACE_MUSIC" plus MusicIdx: the flag,
 * defaulting to true, is read into the toggle on enable and written back on OnTouch.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MusicSelectToggle : MonoBehaviour
{
    public int MusicIdx;
    public Toggle toggle;

    private void OnEnable()
    {
        toggle.isOn = SystemSafety.GetValue("RACE_MUSIC" + MusicIdx, true);
    }

    public void OnTouch()
    {
        SystemSafety.SetValue("RACE_MUSIC" + MusicIdx, toggle.isOn);
    }
}
