// One account on the account-select screen: name, level and clan; choosing it rebinds this device to that account.
using I2.Loc;
using SimpleJson;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Row for one account. SetInfo must run before the button is pressed, because OnSelect binds
/// whatever device SetInfo stored, and that is an empty string until then.
/// </summary>
public class AccountMenuItem : MonoBehaviour
{
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI clanText;
    public Button selectButton;

    private string device = string.Empty;

    void Awake()
    {
        // Awake adds the OnSelect listener and OnDestroy removes the same one, so a destroyed row
        // leaves nothing behind; a row with no button assigned only shows text.
        if (null != selectButton)
            selectButton.onClick.AddListener(OnSelect);
    }

    void OnDestroy()
    {
        if (null != selectButton)
            selectButton.onClick.RemoveListener(OnSelect);
    }

    public void SetInfo(JsonObject account)
    {
        device = account.GetString("device", string.Empty);
        nameText.text = account.GetString("username", "Player");
        // A localized prefix and the level, e.g. the prefix followed by " 12"; an account without
        // "level" shows 0.
        levelText.text = ScriptLocalization.Get("LEVEL") + " " + account.GetInt("level", 0);
        clanText.text = account.GetString("clan", string.Empty);
    }

    public void OnSelect()
    {
        // The wait popup stays up until the bind callback hides it, which happens on both success
        // and failure.
        PopupController.Instance.ShowWaitForServer(ScriptLocalization.Get("LOGIN"), ScriptLocalization.Get("WAITING_FOR_SERVER"));
        AccountHelper.OverrideDeviceAndBind(device, success =>
        {
            PopupController.Instance.Hide();
            if (success)
            {
                MenuStateController.Instance.OpenMenu(MenuState.MAINMENU);
            }
            else
            {
                PopupController.Instance.ShowErrorPopup("ERROR_GENERIC");
            }
        });
    }
}
