/*
 * Row for an existing friend. Besides the base fields it shows status text and rank, hides
 * flogImage, and offers a delete button. Deleting asks for confirmation first and calls DelFriend
 * only when the user confirms, then shows a green toast on success or a red one on failure.
 */
using I2.Loc;
using ZalreTra;
using UnityEngine;
using UnityEngine.UI;

public class FriendScrollItemFriend : FriendScrollItemBase
{
	public Image flogImage;
	public Text statusText;
	public Text rankText;
	public Button deleteButton;

	protected override void Awake()
	{
		base.Awake();
		deleteButton.onClick.AddListener(OnDeleteFriend);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		deleteButton.onClick.RemoveListener(OnDeleteFriend);
	}

	public override void SetData(object data)
	{
		base.SetData(data);

		flogImage.gameObject.SetActive(false);
		statusText.text = SocialState.GetStateDesc(_player.status);
		rankText.text = _player.rank.ToString();
	}

	private void OnDeleteFriend()
	{
		// The player's name fills the placeholder in the localized FRIENDS_DELETE_INFO text.
		PopupController.Instance.ConfirmationPopup(ScriptLocalization.Get("FRIENDS_INFO"), string.Format(ScriptLocalization.Get("FRIENDS_DELETE_INFO"), _player.userName),
			(ok) =>
			{
				if (ok)
				{
					if (Singleton<SocialFriend>.Instance.DelFriend(_player.playerId))
					{
						SubMenuStateController.Instance.OpenSubMenu(SubMenuState.TOAST, null, ToastColor.Green, ScriptLocalization.Get("FRIENDS_DELETE_TOAST"));
					}
					else
					{
						SubMenuStateController.Instance.OpenSubMenu(SubMenuState.TOAST, null, ToastColor.Red, ScriptLocalization.Get("FRIENDS_MESSAGE_FAILURE"));
					}
				}

			}, true);
	}
}
