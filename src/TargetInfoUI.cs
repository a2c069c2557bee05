/*
 * Shows a localized tutorial hint for a TutorialItem and then, after 3.5 seconds of unscaled time,
 * reveals a second panel holding the same text. onShowTarget resets and fills the view and starts
 * the timer flag. Update counts time while that flag is on, and OnHide simply deactivates the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TargetInfoUI : MonoBehaviour
{
    public Text _showInfo;
    public Text _showInfoTwo;
    public CanvasGroup canvasGroup;
    private int _currentId;
    private float _timeUpdateTimer;
    private bool _pauseTimeUpdateContinue;
    private float _pauseTimeUpdateContinueTime = 3.5f;

    public void onShowTarget(TutorialItem tutorial)
    {
        StopPrevious();
        _currentId = tutorial.Id;
        _timeUpdateTimer = 0;
        // With no text ids, or an empty first id, the method returns while StopPrevious still has
        // the object deactivated, so nothing shows and Update does not run.
        if (tutorial.textIds.Length <= 0)
        {
            return;
        }
        if (tutorial.textIds[0] == string.Empty)
        {
            return;
        }
        _showInfo.transform.parent.gameObject.SetActive(true);
        _showInfoTwo.transform.parent.gameObject.SetActive(false);
        gameObject.SetActive(true);
        _pauseTimeUpdateContinue = true;
        _showInfo.text = I2.Loc.ScriptLocalization.Get(tutorial.textIds[0]);
        _showInfoTwo.text = I2.Loc.ScriptLocalization.Get(tutorial.textIds[0]);
    }

    private void StopPrevious()
    {
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if(_pauseTimeUpdateContinue)
        {
            _timeUpdateTimer += Time.unscaledDeltaTime;
            if(_timeUpdateTimer >= _pauseTimeUpdateContinueTime)
            {
                _pauseTimeUpdateContinue = false;
                _showInfoTwo.transform.parent.gameObject.SetActive(true);
            }
        }
    }

    private void Animation()
    {
    }

    public void OnHide()
    {
        gameObject.SetActive(false);
    }
}
