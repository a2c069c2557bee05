/*
 * Row in the friend search results. It shows rank, hides flogImage, and swaps the add button for a
 * friend marker when the player is already a friend. The reason text is hidden for players flagged
 * IsSearchPlayer; for others it shows the text from SocialFriend.GetSocialReason. The add button
 * opens the social notice submenu in AddFriend mode with the player id rather than sending a
 * request directly.
 */
using I2.Loc;
using ZalreTra;
using UnityEngine;
using UnityEngine.UI;

public class FriendScrollItemSearch : FriendScrollItemBase
{
	public Image flogImage;
	public Text rankText;
	public Text messageText;
	public Button addButton;
	public Image friendImage;

	protected override void Awake()
	{
		base.Awake();
		addButton.onClick.AddListener(OnAddFriend);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		addButton.onClick.RemoveListener(OnAddFriend);
	}

	public override void SetData(object data)
	{
		base.SetData(data);

		flogImage.gameObject.SetActive(false);
		rankText.text = _player.rank.ToString();

		// My friends hide add button
		if (Singleton<SocialFriend>.Instance.IsMyFriend(_player.playerId))
		{
			addButton.gameObject.SetActive(false);
			friendImage.gameObject.SetActive(true);
		}
		else
		{
			addButton.gameObject.SetActive(true);
			friendImage.gameObject.SetActive(false);
		}

		// Non-concern player dont show reason.
		if (_player.IsSearchPlayer)
		{
			messageText.gameObject.SetActive(false);
		}
		else
		{
			messageText.gameObject.SetActive(true);
			messageText.text = SocialFriend.GetSocialReason(_player.introReason);
		}
	}

	private void OnAddFriend()
	{
		SubMenuStateController.Instance.OpenSubMenu(SubMenuState.SOCIAL_NOTICE, null, SocialNoticeType.AddFriend, _player.playerId);
	}
}
