/*
 * Shows an announcement dialog with localized labels. Update polls NewsHelper every frame, and
 * when an unread notice exists it marks the notice read and opens the dialog. The dialog fills in
 * the notice text and resizes its content area to the text height.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoticeMenuController : BaseMenuController 
{
	public GameObject noticeDlg;
	public Text contentText;
	public Text sureBtnText;
	public Text noticeBtnText;
	public Text noticeTitle;
	public RectTransform contentRect;
	private bool _canShowNotice;

    private void Awake()
    {
        sureBtnText.text = I2.Loc.ScriptLocalization.Get("OK_ANNOUNCEMENT");
        noticeBtnText.text = I2.Loc.ScriptLocalization.Get("ANNOUNCEMENT");
        noticeTitle.text = I2.Loc.ScriptLocalization.Get("ANNOUNCEMENT");
        // Subscribed here and removed in OnDestroy, so the static event stops calling this menu
        // once it is destroyed.
        Backend.OnLogin += OnLogin;
    }

    private void OnDestroy()
    {
        Backend.OnLogin -= OnLogin;
    }

    void OnLogin(bool b)
    {
        _canShowNotice = b;
    }

	public override void Update ()
	{
        base.Update();
        if (null != NewsHelper.Instance && NewsHelper.Instance.HasNoticeNewMessages()
            && NewsHelper.Instance.HasNoticeNewMessages())
		{
			NewsHelper.Instance.MarkAsReadNotice();

			this.showDlg();
		}
	}

	public void onNoticeClickCallBack()
	{
		this.showDlg();
	}

	public void onCloseClickCallBack()
	{
		noticeDlg.SetActive(false);
		ContentAnimation ca = contentWindow.GetComponent<ContentAnimation>();
		ca.AnimateOut(null);
	}

	public void showDlg()
	{
		ContentAnimation ca = contentWindow.GetComponent<ContentAnimation>();
		if (null != ca)
		{
			ca.AnimateIn(null);
		}

		noticeDlg.SetActive(true);
		contentText.text = NewsHelper.Instance.Notice.content;

		// The content area extends downward by the text height plus 50, so text with a preferred
		// height of 300 gives an offsetMin.y of -350.
		contentRect.offsetMin = new Vector2(contentRect.offsetMin.x, -(contentText.preferredHeight + 50));
		contentText.rectTransform.offsetMin = new Vector2(25, -(contentText.preferredHeight + 50));
	}

}
