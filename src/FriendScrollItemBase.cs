/*
 * Base row for friend lists. SetData casts the item data to BasePlayer and keeps it in _player for
 * subclasses. It also fills in the level and the clan-tagged name, and requests the small profile
 * picture, using defaultHead when no sprite comes back. The head button fetches the player's
 * profile from the backend and then opens the profile menu. Overrides that call base.SetData first
 * can read _player afterwards.
 */
using DG.Tweening;
using ZalreTra;
using UnityEngine;
using UnityEngine.UI;

public class FriendScrollItemBase : CustomScrollItem
{
	public Button headButton;
	public Image headImage;
	public Sprite defaultHead;
	public Text levelText;
	public Text nameText;

	protected BasePlayer _player;

	protected virtual void Awake()
	{
		headButton.onClick.AddListener(OnHeadButton);
	}

	protected virtual void OnDestroy()
	{
		headButton.onClick.RemoveListener(OnHeadButton);
	}

	public override void SetData(object data)
	{
		_player = (BasePlayer)data;

		Profile.GetProfilePic(_player.fbId, _player.socialId, (sprite) =>
		{
			// The picture callback does nothing when headImage is not assigned, so a row without a
			// head image does not fail.
			if (null != headImage)
			{
				if (null != sprite)
				{
					headImage.sprite = sprite;
				}
				else
				{
					headImage.sprite = defaultHead;
				}
			}
		}, ProfilePictureSize.SMALL);

		levelText.text = _player.level.ToString();
		nameText.text = Utils.UsernameWithClanTag(_player.userName, _player.clan);
	}

	protected virtual void OnHeadButton()
	{
		if (_player == null)
			return;

		Backend.Instance.GetPlayerProfile(_player.deviceID, BackendHelper.Create(BackendHelper.PopupSettings.LOADING_WITH_CANCEL, json =>
		{
			// When the profile belongs to the local device, ProfileToShow is set to null instead
			// of being built from the response.
			if (_player.deviceID == MyPlayer.Me.DeviceID)
			{
				ProfileData.ProfileToShow = null;
			}
			else
			{
				SimpleJson.JsonObject playerData = json.GetJson("profile");
				playerData["exp"] = playerData.GetJson("economy").GetJson("xp");

				ProfileData.ProfileToShow = new Profile(playerData);
			}

			MenuStateController.Instance.OpenMenu(MenuState.PROFILE);
		}, "LOADING_PROFILE", "WAITING_FOR_SERVER", null));
	}
}
