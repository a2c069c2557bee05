/*
 * Shows a dialog box for one or more messages in sequence. A message first waits, fades the box
 * in, then types its text; skip finishes typing, and the finish button or an auto-close timer
 * moves to the next message or fades the box out and runs the callback. All timing uses unscaled
 * time so it works while the game's time scale is zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class UITalk : MonoBehaviour
{
    public GameObject parent;
    public Text text;
    public TextMeshProUGUI textTwo;
    public GameObject buttonSkip;
    public GameObject buttonFinish;

    /// <summary>
    /// _timeUpdateTimer is shared: first it times the 0.5-second delay before the box fades in,
    /// then the auto-close wait.
    /// </summary>
    System.Action _callback;
    float _finishTime;
    bool _bgAnmation;
    float _showTime = 0.5f;
    bool _pause;
    float _timeUpdateTimer;
    string _msg;
    List<string> _waitMsg = new List<string>();
    bool _needContinue;
    bool _hadSkip;
    bool _fadeOut;

    public bool typer = true;
    public float speed = 30;


    void OnEnable()
    {
        text.text = string.Empty;
    }

    void Update()
    {
        if (_bgAnmation)
        {
            _timeUpdateTimer += Time.unscaledDeltaTime;
            if (_timeUpdateTimer >= _showTime)
            {
                _bgAnmation = false;
                _timeUpdateTimer = 0;
                ShowTextAnimation();
            }
        }
        // Once the text is shown, _timeUpdateTimer counts toward the auto-close time, which closes
        // the box as its continue button does.
        if (_pause && _finishTime > 0)
        {
            _timeUpdateTimer += Time.unscaledDeltaTime;
            if (_timeUpdateTimer >= _finishTime)
            {
                _pause = false;
                OnClickFinish();
            }
        }
    }

    /// <summary>
    /// A finishTime of zero means the box waits for the finish button; a positive value closes it
    /// that many unscaled seconds after the text is done.
    /// </summary>
    public void ShowTalk(string msg, float finishTime = 0, System.Action callback = null, bool needContinue = false)
    {
        ShowTalk(new string[] { msg }, finishTime, callback, needContinue);
    }
    public void ShowTalk(string[] msg, float finishTime = 0, System.Action callback = null, bool needContinue = false)
    {
        if (string.IsNullOrEmpty(msg[0]))
        {
            return;
        }
        _waitMsg.Clear();
        for (int i = 0; i < msg.Length; i++)
        {
            _waitMsg.Add(msg[i]);
        }
      
        _callback = callback;
        _finishTime = finishTime;
        _msg = _waitMsg[0];
        // Only the message being shown is localized here; the rest are localized as OnClickFinish
        // passes them back in.
        _msg = I2.Loc.ScriptLocalization.Get(_msg);
        _hadSkip = false;
        _waitMsg.RemoveAt(0);
        _timeUpdateTimer = 0;
        _pause = false;
        _needContinue = needContinue;
        gameObject.SetActive(true);
        // Follow-up messages arrive with needContinue set and appear at once; a first message
        // hides the box and waits for Update's delay.
        if (_needContinue)
        {
            ShowText();
        }
        else
        {
            parent.gameObject.SetActive(false);
            _bgAnmation = true;
        }
        buttonFinish.gameObject.SetActive(false);
        buttonSkip.gameObject.SetActive(true);
    }

    void ShowTextAnimation()
    {
        parent.gameObject.SetActive(true);
        CanvasGroup canvasGroup = parent.GetComponent<CanvasGroup>();
        if (canvasGroup != null)
        {
            canvasGroup.alpha = 0;
            // The text starts only when the fade-in ends.
            canvasGroup.DOFade(1, 0.5f).OnStepComplete(ShowText).SetUpdate(UpdateType.Normal, true);
        }
        else
        {
            ShowText();
        }
    }

    void ShowText()
    {
        // A skip during the fade-in has already written the full text, so typing is not started
        // again.
        if (_hadSkip)
        {
            return;
        }
        if (text != null)
        {
            if (typer)
            {
                text.text = string.Empty;

                //用于解决打字效果长度异常的问题
                string tempStr = _msg.Replace("</color>", string.Empty);
                // Rich text tags are stripped so only visible characters count toward typing time;
                // each segment starting with a color tag loses its first 14 characters, the tag
                // itself.
                string[] sArray = tempStr.Split(new char[] { '<' });
                tempStr = string.Empty;
                for (int i = 0; i < sArray.Length; i++)
                {
                    string ss = sArray[i];
                    if (sArray[i].StartsWith("color=#"))
                    {
                        string d = sArray[i];
                        ss = d.Remove(0, 14);
                    }
                    tempStr += ss;
                }
                //用以计算文字的长度，汉字等宽，一个汉字占3个字节
                int length = System.Text.Encoding.Default.GetBytes(tempStr).Length;
                // Duration is bytes divided by speed: 60 bytes at the default 30 gives 2 seconds.
                float time = length / speed;
                // The tween id lets OnClickSkip kill it.
                text.DOText(_msg, time, true, ScrambleMode.None).SetUpdate(true).OnComplete(TextOver).SetId("TalkDoText");
            }
            else
            {
                text.text = _msg;
            }
        }

        if (textTwo != null)
        {
            textTwo.text = _msg;
        }
    }

    public void OnClickSkip()
    {
        DOTween.Kill("TalkDoText");
        _hadSkip = true;
        text.text = _msg;
        TextOver();
    }

    void TextOver()
    {
        buttonSkip.gameObject.SetActive(false);
        buttonFinish.gameObject.SetActive(true);
        // Any nonzero finish time starts the auto-close wait that Update counts.
        if (_finishTime != 0)
        {
            _pause = true;
        }
    }

    public void OnClickFinish()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        // Ignores clicks while the box is already fading out.
        if (_fadeOut)
        {
            return;
        }

        // Remaining messages are replayed as a new ShowTalk call with the same timing and
        // callback.
        if (_waitMsg.Count >= 1)
        {
            string[] ss = new string[_waitMsg.Count];
            for (int i = 0; i < _waitMsg.Count; i++)
            {
                ss[i] = _waitMsg[i];
            }
            ShowTalk(ss, _finishTime, _callback, true);
            return;
        }
        buttonSkip.gameObject.SetActive(false);
        buttonFinish.gameObject.SetActive(false);
        _fadeOut = true;
        CanvasGroup canvasGroup = parent.GetComponent<CanvasGroup>();
        // Without a CanvasGroup, the box closes at once.
        if (canvasGroup != null)
        {
            canvasGroup.alpha = 1;
            canvasGroup.DOFade(0, 0.5f).OnStepComplete(FadeOutFinish).SetUpdate(UpdateType.Normal, true);
        }
        else
        {
            FadeOutFinish();
        }
    }

    void FadeOutFinish()
    {
        parent.gameObject.SetActive(false);
        gameObject.SetActive(false);
        _fadeOut = false;
        if (_callback != null)
        {
            _callback();
        }
    }
}
