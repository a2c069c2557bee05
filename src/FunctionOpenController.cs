/*
 * Submenu announcing a newly opened feature. Init reads the target menu from args[0] and sets the
 * title for the friend, clan, time-trial or daily-challenge menu; any other value leaves the title
 * unchanged. The button closes the FUNCTION_OPEN submenu and opens the target menu, except when
 * the target is MAINMENU, where it does nothing.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class FunctionOpenController : BaseMenuController
{
	public Text titleText;

	private MenuState _function;

	public override void Init(System.Action<bool> callBack, params object[] args)
	{
		base.Init(callBack, args);
		// args must hold a boxed MenuState at index 0; an empty args array or a value of another
		// type makes this line throw.
		_function = (MenuState)args[0];

		switch (_function)
		{
			case MenuState.FRIEND:
				titleText.text = ScriptLocalization.Get("FRIENDS");
				break;
			case MenuState.CLAN_MENU:
				titleText.text = ScriptLocalization.Get("CLANS");
				break;
			case MenuState.TIME_TRIAL:
				titleText.text = ScriptLocalization.Get("TIME_TRIAL");
				break;
			case MenuState.DAILY_CHALLENGE:
				titleText.text = ScriptLocalization.Get("DAILY_CHALLENGE");
				break;
			default:
				break;
		}
	}

	public void OnClickButton()
	{
		if (_function == MenuState.MAINMENU)
			return;

		SubMenuStateController.Instance.CloseSubMenu(SubMenuState.FUNCTION_OPEN, null);
		MenuStateController.Instance.OpenMenu(_function);
	}
}
