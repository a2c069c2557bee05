// Popup content reminding the player to sign in: a message and one button per sign-in type plus "later".
using UnityEngine;
using UnityEngine.UI;

public class LoginPopupHelper : MonoBehaviour
{
    public Text text;
    public Button facebookButton;
    public Button socialButton;
    public Button laterButton;

    void Awake()
    {
        facebookButton.onClick.AddListener(OnFacebookButton);
        socialButton.onClick.AddListener(OnSocialButton);
        laterButton.onClick.AddListener(OnLaterButton);
    }

    public void OnFacebookButton()
    {
        Login(AccountHelper.LoginType.FACEBOOK);
    }

    public void OnSocialButton()
    {
        Login(AccountHelper.LoginType.SOCIAL);
    }

    public void OnLaterButton()
    {
        PopupController.Instance.OnNoButton();
    }

    private void Login(AccountHelper.LoginType type)
    {
        // The popup closes and its caller continues first; the sign-in then opens its own popups.
        PopupController.Instance.OnYesButton();
        AccountHelper.OnLoginButton(type);
    }
}
