/*
 * Base for social notices. OnEnable wires cancel and OK and resets OK to active, and Init stores
 * the result callback. Each button reports false or true to the callback, then closes the
 * SOCIAL_NOTICE sub-menu. Subclasses call these base methods first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ZalreTra;

public class SocialNoticeBase : MonoBehaviour
{
	public Text titleText;
	
	public Button cancleButton;
	public Text cancleText;
	
	public Button okButton;
	public Text okText;
	/// <summary>
	/// Fetched from okButton again on every OnEnable.
	/// </summary>
	protected ButtonHelper _okButtonHelper;

	protected Action<bool> _callBack;

	public virtual void OnEnable()
	{
		cancleButton.onClick.AddListener(OnCancleButton);
		okButton.onClick.AddListener(OnOkButton);
		okButton.interactable = true;
		_okButtonHelper = okButton.GetComponent<ButtonHelper>();
		_okButtonHelper.SetTargetState(_okButtonHelper.normalState, 0.0f);
	}

	public virtual void OnDisable()
	{
		cancleButton.onClick.RemoveListener(OnCancleButton);
		okButton.onClick.RemoveListener(OnOkButton);
	}

	public virtual void Init(Action<bool> callBack, params object[] args)
	{
		_callBack = callBack;
	}

	public virtual void OnCancleButton()
	{
		if (_callBack != null)
		{
			_callBack(false);
		}
		SubMenuStateController.Instance.CloseSubMenu(SubMenuState.SOCIAL_NOTICE, null);
	}

	public virtual void OnOkButton()
	{
		if (_callBack != null)
		{
			_callBack(true);
		}
		SubMenuStateController.Instance.CloseSubMenu(SubMenuState.SOCIAL_NOTICE, null);
	}
}
