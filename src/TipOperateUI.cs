/*
 * Shows one of two operation-guide pictures with localized labels and an animation, then closes on
 * click and runs a caller-supplied callback. onShow picks the picture and starts a 1.5-second
 * unscaled lock. animatorPic2 doubles as that lock: onClosePicture and onHide return while it is
 * set, and Update clears it once the time runs out. The click wiring and the tutorial video are
 * set up only in the training scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using RenderHeads.Media.AVProVideo;

public class TipOperateUI : MonoBehaviour
{
    private System.Action _callback;
    [SerializeField]
    public RectTransform textLeft;
    public RectTransform textRight;
    public RectTransform textTop;
    public RectTransform DQLeft;
    public RectTransform DQRight;
    public GameObject _picture_1;
    public GameObject _picture_2;
    public GameObject videoRes;
    VideoController videoCtrl;
    private Animator animatorPic2;
    private float _timeUpdateTimer;
    private bool _pauseTimeUpdateContinue;

    public RectTransform textLongClick;
    public RectTransform textTop2;
    public RectTransform textBottom;
    /// <summary>
    /// Counted in unscaled seconds, so a zero time scale does not stall the lock.
    /// </summary>
    private float _pauseTimeUpdateContinueTime = 1.5f;

    private void Start()
    {
        if (UI.Instance != null)
        {
            // Outside the training scene the click listener is never added, so clicking this
            // object does not close it.
            if (SceneManager.GetActiveScene().name == "training")
            {
                gameObject.GetComponent<Button>().onClick.AddListener(onClosePicture);
                VideoLoad();
            }
        }
    }
    private void Update()
    {
        if (_pauseTimeUpdateContinue&&animatorPic2!=null)
        {
            _timeUpdateTimer += Time.unscaledDeltaTime;
            if (_timeUpdateTimer >= _pauseTimeUpdateContinueTime)
            {
                _pauseTimeUpdateContinue = false;
                animatorPic2 = null;
            }
        }
    }

    public void onClosePicture()
    {
        if (animatorPic2 != null)
        {
            return;
        }

        onHide();

        // The callback runs only after the lock has ended and the object has been hidden. It is
        // null when onShow was called without one.
        if (_callback != null)
        {
            _callback();
        }
    }

    public void onShow(int nType, System.Action callback = null)
    {
        _callback = callback;

        gameObject.SetActive(true);
        _picture_1.SetActive(false);
        _picture_2.SetActive(false);
        animatorPic2 = gameObject.GetComponent<Animator>();
        animatorPic2.updateMode = AnimatorUpdateMode.UnscaledTime;
        // Only nType 1 selects the first picture; every other value, including 0 or negatives,
        // shows the second.
        if (nType == 1)
        {
            animatorPic2.enabled = true;
            animatorPic2.ResetTrigger("fadeguide");
            animatorPic2.Play("fadeguide");
            _picture_1.SetActive(true);
            textLeft.GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("NEWHAND_PROMPT_TIPS5");
            textTop.GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("NEWHAND_PROMPT_TIPS3");
            DQLeft.GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("TURN_LEFT");
            DQRight.GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("TURN_RIGHT");
        }
        else
        {
            animatorPic2.enabled = true;
            animatorPic2.ResetTrigger("fadeguide2");
            animatorPic2.Play("fadeguide2");
            _picture_2.SetActive(true);
            textTop2.GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("NEWHAND_PROMPT_TIPS4");
            textBottom.GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("NEWHAND_PROMPT_TIPS5"); 
            textLongClick.GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("NEWHAND_PROMPT_TIPS2");
        }
        // Resetting here means a repeated onShow while the guide is open restarts the full
        // 1.5-second lock.
        _timeUpdateTimer = 0;
        _pauseTimeUpdateContinue = true;
    }
    void VideoLoad()
    {
        {
            // The path joins the BundleUtils.Platform folder with a fixed file name, and the view
            // is sized to the videoRes rect.
            videoCtrl = Singleton<VideoManager>.Instance.CreateVideoView(videoRes.transform, string.Format("{0}/{1}", BundleUtils.Platform, "Tutorial_TrunLeft.mp4"), videoRes.GetComponent<RectTransform>().rect);
        }
    }
    public void onHide()
    {
        if (animatorPic2 != null)
        {
            return;
        }
        gameObject.SetActive(false);
    }
}
