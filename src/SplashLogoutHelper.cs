/*
 * Shows which account is signed in on the splash screen: each login method enables its own root
 * and stores the profile username, and Update copies that name into the label whenever the two
 * differ.
 */
using UnityEngine;
using UnityEngine.UI;

public class SplashLogoutHelper : MonoBehaviour
{
    public GameObject googleRoot;
    public GameObject facebookRoot;
    public Text playerName;
    private string playerNameText = string.Empty;
    
    private void Start()
    {
        
    }

	private void Update()
    {
        if (playerName.text != playerNameText)
        {
            playerName.text = playerNameText;
        }
    }
	public void OnFacebookLogin()
    {
        facebookRoot.SetActive(true);
        googleRoot.SetActive(false);
        playerNameText = Profile.GetProfile().GetUsername();
    }

    public void OnGoogleLogin()
    {
        facebookRoot.SetActive(false);
        googleRoot.SetActive(true);
        playerNameText = Profile.GetProfile().GetUsername();
    }
}
