// The account screens as the editor set them up: the splash's login panel (Facebook, Google Play) and logout panel, the
// profile menu (ProfileData's name, level, stats, picture and buttons; the name input and its price button), the account
// select list, and the word list of the init scene's profanity filter.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
    public static partial class Scenes
    {
        static void MakeSplashLogin(SplashMenuController splash)
        {
            Under(splash.loginRoot.transform, splash.socialText.transform, splash.socialImage_1, splash.socialImage_2);
            foreach (var button in new[] { splash.facebookButton, splash.socialButton }) button.transform.SetParent(splash.loginRoot.transform, false);
            splash.facebookButton.AddComponent<Button>().onClick.AddListener(splash.OnFacebookButton);
            splash.socialButton.AddComponent<Button>().onClick.AddListener(splash.OnGoogleButton);
            AddButton(splash.logoutRoot.transform, "LogoutButton", splash.OnLogoutButton);
        }

        static void MakeProfile(MenuStateController menus)
        {
            var profile = Menu<ProfileMenuController>(menus, "profile");
            var data = profile.gameObject.AddComponent<ProfileData>();
            // The name the profile shows is the label the menu writes a new name to.
            Object.DestroyImmediate(profile.name.gameObject);
            profile.name = data.Username;
            ((CarPreviewController)Wire(data, "carPreview", "CarPreviewController")).ShowSelectedCar = false;

            var normal = profile.normalRoot.transform;
            Under(normal, data.Username, data.UserId, data.Level, data.Xp, data.XpAdd, data.Rank, data.LeagueName, data.leagueIcon, data.leagueGFX,
                data.PlayerIcon, data.socialIcon, data.statsRoot, data.messageButton, data.addFriendButton, data.carPreview);
            // The sign-in buttons stay out of the normal view: ProfileData labels them each frame, also while the name is edited.
            Under(normal, data.ChangeNameButton.transform, data.clanRoot.transform, data.noClanRoot.transform, data.friendIcon.transform);
            var bar = Child(normal, "XpBarRoot").AddComponent<RectTransform>();
            Under(bar, data.XpBar);
            Under(data.messageButton, data.messageNew.transform);
            Under(data.clanRoot.transform, data.clanName, data.clanRank, data.clanBG, data.clanIcon);
            Child(data.noClanRoot.transform, "Text").AddComponent<TextMeshProUGUI>();
            Object.DestroyImmediate(data.statsItem);
            data.statsItem = (GameObject)Resources.Load("ProfileStatsItem");

            data.nameEditButton.transform.SetParent(data.ChangeNameButton.transform, false);
            data.nameEditButton.AddComponent<Button>().onClick.AddListener(profile.OnEditButton);
            Under(data.loginRoot.transform, data.FacebookButton, data.SocialButton, data.LogoutButton.transform);
            data.FacebookButton.onClick.AddListener(profile.OnFacebookButton);
            data.SocialButton.onClick.AddListener(profile.OnSocialButton);
            data.LogoutButton.AddComponent<Button>().onClick.AddListener(profile.OnLogoutButton);
            foreach (var button in new[] { data.FacebookButton.gameObject, data.SocialButton.gameObject, data.LogoutButton })
                Child(button.transform, "Label").AddComponent<TextMeshProUGUI>();
            AddButton(data.loginRoot.transform, "SwitchAccountButton", profile.OnSwitchAccount);
            AddButton(profile.kickRoot.transform, "KickButton", profile.OnKickButton);

            // The edit view: the name input and the price button that confirms the change.
            var edit = profile.editRoot.transform;
            Under(edit, profile.nameInput);
            var price = AddButton(edit, "PriceButton", profile.OnNameChange);
            Under(price, profile.namePrice, profile.priceIcon.transform);

            var accounts = Menu<AccountSelectMenu>(menus, "accountSelect");
            Object.DestroyImmediate(accounts.accountItemPrefab);
            accounts.accountItemPrefab = (GameObject)Resources.Load("AccountMenuItem");
        }
    }
}
