/*
 * Drives a popup announcing new content, shown as either an image or a video. Init fills it from a
 * VersionChangeInfo, and SetVideo with OnVideoEvent keep the popup hidden until the video's first
 * frame is ready. The close and preview buttons report false or true through the stored callback
 * and close the sub-menu. Preview also jumps to the matching time trial or garage.
 */
using UnityEngine;
using System;
using I2.Loc;
using UnityEngine.UI;

public class VersionChangeController : BaseMenuController
{
    public Image versionImage;
    public GameObject videoRoot;
    public GameObject videoRes;
    public GameObject videoBtn;

    public Text titleText;
    public Text nameText;

    public Button previewButton;
    public Button closeButton;

    private Action<bool> _callBack;
    private VersionChangeInfo _versionChangeInfo;

    private VideoController videoCtrl;

    void Awake()
    {
        closeButton.onClick.AddListener(OnClose);
        previewButton.onClick.AddListener(OnPreview);
    }

    void OnDestroy()
    {
        closeButton.onClick.RemoveListener(OnClose);
        previewButton.onClick.RemoveListener(OnPreview);
    }

    public override void Init(Action<bool> callBack, params object[] args)
    {
        _callBack = callBack;
        // args must hold at least one element; a null info leaves the popup unfilled.
        _versionChangeInfo = (VersionChangeInfo)args[0];
        if (_versionChangeInfo == null)
            return;

        // Only map entries set the title and name text; other types keep their existing text.
        if (_versionChangeInfo.type == VersionChangeType.Map)
        {
            titleText.text = ScriptLocalization.Get("NEWTRACK_POPUP_TITLE");
            SceneConfig sceneConfig = LevelManager.Instance.GetSceneConfig(_versionChangeInfo.jumpName);
            if (sceneConfig != null)
                nameText.text = ScriptLocalization.Get(sceneConfig.sceneIds);
        }

        videoRoot.SetActive(_versionChangeInfo.isVideo);
        versionImage.gameObject.SetActive(!_versionChangeInfo.isVideo);

        if (_versionChangeInfo.isVideo)
            SetVideo();
        else
            versionImage.sprite = _versionChangeInfo.changeSprite;
    }

    private void SetVideo()
    {
        // Scale zero hides the popup until FirstFrameReady sets it back to one. The video path is
        // built from the platform folder plus videoPath.
        transform.localScale = Vector3.zero;
        videoBtn.SetActive(false);
        videoCtrl = Singleton<VideoManager>.Instance.CreateVideoView(videoRes.transform,
            string.Format("{0}/{1}", BundleUtils.Platform, _versionChangeInfo.videoPath), videoRes.GetComponent<RectTransform>().rect, OnVideoEvent, false);
    }

    /// <summary>
    /// Replays from the start and hides the replay button that FinishedPlaying shows.
    /// </summary>
    public void OnVideoPlay()
    {
        videoBtn.SetActive(false);
        if (videoCtrl)
        {
            videoCtrl.mediaPlayer.Control.Rewind();
            videoCtrl.mediaPlayer.Control.Play();
        }
    }

    void OnVideoEvent(RenderHeads.Media.AVProVideo.MediaPlayer mp, RenderHeads.Media.AVProVideo.MediaPlayerEvent.EventType et, RenderHeads.Media.AVProVideo.ErrorCode er)
    {
        switch (et)
        {
            case RenderHeads.Media.AVProVideo.MediaPlayerEvent.EventType.FirstFrameReady:
                transform.localScale = Vector3.one;
                break;
            case RenderHeads.Media.AVProVideo.MediaPlayerEvent.EventType.FinishedPlaying:
                videoBtn.SetActive(true);
                break;
            case RenderHeads.Media.AVProVideo.MediaPlayerEvent.EventType.Error:
                // A playback error deactivates the whole popup without running the callback or
                // closing the sub-menu.
                gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    void OnClose()
    {
        if (_callBack != null)
            _callBack(false);

        SubMenuStateController.Instance.CloseSubMenu(SubMenuState.VERSION_CHANGE, null);
    }

    void OnPreview()
    {
        if (_callBack != null)
            _callBack(true);

        SubMenuStateController.Instance.CloseSubMenu(SubMenuState.VERSION_CHANGE, null);

        // Reads _versionChangeInfo, so Init must have received a non-null info. Types other than
        // Map and Car only close the popup.
        if (_versionChangeInfo.type == VersionChangeType.Map)
        {
            LevelManager.Instance.SetSelectSceneConfig(_versionChangeInfo.jumpName);
            MenuStateController.Instance.OpenMenu(MenuState.TIME_TRIAL);
        }
        else if (_versionChangeInfo.type == VersionChangeType.Car)
        {
            CarManager.Instance.SetPreviousCar(_versionChangeInfo.jumpName);
            MenuStateController.Instance.OpenMenu(MenuState.GARAGE);
        }
    }
}
