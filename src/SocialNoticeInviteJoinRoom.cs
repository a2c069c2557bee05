/*
 * Room invitation notice. Init reads InviteInfo from args[1], loads the inviter's picture, and
 * shows level, name and rank. Accepting joins the room using its region, id and password. The
 * toggle adds the inviter to the refused-invite list or removes them from it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ZalreTra;

public class SocialNoticeInviteJoinRoom : SocialNoticeBase
{
	public Image headImage;
	public Sprite defaultHead;
	public Text levelText;
	public Text nameText;
	public Text rankText;
	public Toggle refuseInviteToggle;
	public Text refuseInviteToggleText;
	public Color selectColor;
	public Color noSelectColor;
	private InviteInfo _inviteInfo;

	private void Awake()
	{
		refuseInviteToggle.onValueChanged.AddListener(OnRefuseInvite);
	}

	private void OnDestroy()
	{
		refuseInviteToggle.onValueChanged.RemoveListener(OnRefuseInvite);
	}

	public override void Init(Action<bool> callBack, params object[] args)
	{
		base.Init(callBack, args);
		_inviteInfo = (InviteInfo)args[1];

		// The picture arrives in a callback, so the image is checked again there; a null sprite
		// falls back to defaultHead.
		Profile.GetProfilePic(_inviteInfo.fb, _inviteInfo.sc, (Sprite sprite) =>
		{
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

		titleText.text = I2.Loc.ScriptLocalization.Get("ROOM_INVITATION_VS_TITILE");
		levelText.text = _inviteInfo.lv.ToString();
		nameText.text = _inviteInfo.name;
		rankText.text = _inviteInfo.rank.ToString();
		cancleText.text = I2.Loc.ScriptLocalization.Get("APPLICATION_REJECT");
		okText.text = I2.Loc.ScriptLocalization.Get("APPLICATION_ACCEPT");
		// If the toggle was on, turning it off fires OnRefuseInvite, which removes the newly
		// stored inviter from the refuse list.
		refuseInviteToggle.isOn = false;
		refuseInviteToggleText.color = noSelectColor;
	}

	public override void OnOkButton()
	{
		base.OnOkButton();
		Singleton<SocialRoomExNew>.Instance.JoinRoom(_inviteInfo.region, _inviteInfo.roomid, _inviteInfo.password);
	}

	private void OnRefuseInvite(bool b)
	{
		refuseInviteToggleText.color = b ? selectColor : noSelectColor;
		if (b)
		{
			Singleton<SocialCacheManager>.Instance.AddPlayerInRefuseInvite(_inviteInfo.playerId, 5.0f);
		}
		else
		{
			Singleton<SocialCacheManager>.Instance.RemovePlayerFromRefuseInvite(_inviteInfo.playerId);
		}
	}
}
