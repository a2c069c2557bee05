/*
 * Shows a player profile and lets the local player rename themselves. On enable it takes
 * ProfileData.ProfileToShow, or the local profile when that is null, and shows the kick control
 * only for another player in the viewer's own clan when the viewer's permission value equals 10.
 * OnEditButton opens the edit view, OnNameChange confirms the new name through a popup, and
 * ChangeName syncs account data, stores the filtered name and uploads the profile.
 * OnNameChangeFinished then copies the server's diamonds and free-rename count back into
 * EconomyHelper.LatestResponse and the local cache.
 */
using System;
using I2.Loc;
using SimpleJson;
using UnityEngine;
using UnityEngine.UI;

public class ProfileMenuController : BaseMenuController
{
	public GameObject normalRoot;

	public GameObject editRoot;

	public InputField nameInput;

	public Text name;

	public TMPro.TextMeshProUGUI namePrice;

	public GameObject priceIcon;

	public GameObject kickRoot;

	private Profile profile;

	private bool myProfile;

	private void Awake()
	{
		this.normalRoot.SetActive(true);
		this.editRoot.SetActive(false);
	}

	public void OnEnable()
	{
		ProfileData component = base.GetComponent<ProfileData>();
		this.profile = ProfileData.ProfileToShow;
		this.myProfile = false;
		// A null ProfileToShow means the viewer is looking at their own profile, so myProfile is
		// set and the local profile is used.
		if (this.profile == null)
		{
			this.myProfile = true;
			this.profile = Profile.GetProfile();
		}
		int playerPermission = ClanHelper.GetPlayerPermission();
		// All four checks must hold for the kick control to appear; the target id is read from the
		// profile root and defaults to 0 if missing.
		if (ClanHelper.IsPlayerInClan() && !this.myProfile && playerPermission == 10 && ClanHelper.IsPlayerInMyClan(this.profile.root.GetInt("id", 0)))
		{
			this.kickRoot.SetActive(true);
		}
		else
		{
			this.kickRoot.SetActive(false);
		}
	}

	public void OnDisable()
	{
		this.normalRoot.SetActive(true);
		this.editRoot.SetActive(false);
	}

	public void OnSwitchAccount()
	{
		MenuStateController.Instance.OpenMenu(MenuState.ACCOUNT_SELECT);
	}

	public void OnKickButton()
	{
		// On a successful kick, the callback removes the same id from the clan member list and
		// leaves this menu through OnBackButton.
		ClanHelper.KickPlayer(this.profile.root.GetInt("id", 0), BackendHelper.Create(BackendHelper.PopupSettings.LOADING_WITH_CANCEL, delegate(JsonObject json)
		{
			ClanProfileMenuController.RemovePlayer(this.profile.root.GetInt("id", 0));
			this.OnBackButton();
		}, ScriptLocalization.Get("KICKING_PLAYER"), "WAITING_FOR_SERVER", null));
	}

	public void OnFacebookButton()
	{
		AccountHelper.OnLoginButton(AccountHelper.LoginType.FACEBOOK, null);
	}

	public void OnSocialButton()
	{
		AccountHelper.OnLoginButton(AccountHelper.LoginType.SOCIAL, null);
	}

	public void OnLogoutButton()
	{
		if (AccountHelper.CanLoginOut())
		{
			AccountHelper.LogoutAndToSplash();
		}
	}

	public void OnEditButton()
	{
		this.normalRoot.SetActive(false);
		this.editRoot.SetActive(true);
		this.UpdatePriceButton();
		this.nameInput.text = Profile.GetProfile().GetUsername();
		// A username of exactly "Player" is shown as an empty field rather than prefilled.
		if (this.nameInput.text == "Player")
		{
			this.nameInput.text = string.Empty;
		}
	}

	public void UpdatePriceButton()
	{
		// When freeNameChanges is above 0, the price text becomes the localized FREE label and the
		// currency icon is hidden; otherwise the stored nameChangePrice is shown, or 0 if it is
		// unset.
		bool hasFreeNameChange = EconomyHelper.LatestResponse.GetInt("freeNameChanges", 0) > 0;
		int nameChangePrice = CloudPlayerPrefs.SharedInstance.GetInt("nameChangePrice", 0);
		this.namePrice.text = nameChangePrice.ToString();
		this.priceIcon.SetActive(!hasFreeNameChange);
		if (hasFreeNameChange)
		{
			this.namePrice.text = ScriptLocalization.Get("FREE");
		}
	}

	public void OnNameChange()
	{
		// The price is forced to 0 while a free rename remains, which matches what
		// UpdatePriceButton displays.
		int price = (int)CloudPlayerPrefs.SharedInstance.GetInt("nameChangePrice", 0);
		bool flag = EconomyHelper.LatestResponse.GetInt("freeNameChanges", 0) > 0;
		if (flag)
		{
			price = 0;
		}
		// Input equal to the localized ENTER_NAME text is ignored and no popup opens.
		if (this.nameInput.text != ScriptLocalization.Get("ENTER_NAME"))
		{
			string userName = Profile.GetProfile().GetUsername();
			// The popup callback returns to the normal view whether or not the rename was
			// accepted. The name is filtered again before it is applied.
			PopupController.Instance.ShowNameChange(userName, ProfanityFilter.Instance.Filter(this.nameInput.text), price, delegate(bool ok)
			{
				this.normalRoot.SetActive(true);
				this.editRoot.SetActive(false);
				if (ok)
				{
					if (CurrencyManager.Instance.CanPurchase(CurrencyManager.CurrencyType.HARD, price))
					{
						string text = ProfanityFilter.Instance.Filter(this.nameInput.text);
						this.name.text = text;
						ProfileMenuController.ChangeName(text);
						Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.Economy, InfocEconomy.GetEconomyInfocDatas(2, price, string.Empty, 0, string.Empty, 106));
					}
					else
					{
						// When the player can't afford the price, accepting this prompt sets the
						// shop tab to diamonds before opening the shop.
						PopupController.Instance.ConfirmationPopup(ScriptLocalization.Get("OUT_OF_DIAMONDS"), ScriptLocalization.Get("GO_SHOP_DIAMONDS"), delegate(bool shopOk)
						{
							if (shopOk)
							{
								UnityEngine.Debug.Log("can open diamonds now");
								ShopTabController.openState = ShopState.DIAMONDS;
								MenuStateController.Instance.OpenMenu(MenuState.SHOP);
							}
						}, true);
					}
				}
			});
		}
	}

	public static void ChangeName(string name)
	{
		// Without a network connection an error popup is shown and nothing is changed.
		if (!U2NetStatus.IsNetAvailable)
		{
			UnityEngine.Debug.Log("lihua : 没有网络");
			PopupController.Instance.ShowPlainText(ScriptLocalization.Get("ERROR"), ScriptLocalization.Get("INTENET_REQUIRED"), null, true, true);
			return;
		}
		// The new name is stored only after a successful account sync. MyPlayer.Me.Username is set
		// right away, before the upload response arrives, and OnNameChangeFinished later reads it
		// back.
		Backend.Instance.SyncAccountData(delegate(bool result)
		{
			if (result)
			{
				name = ProfanityFilter.Instance.Filter(name);
				ProfileHelper.SetObject("username", name, true);
				ProfileHelper.Upload(new Action<Backend.JsonResponse>(ProfileMenuController.OnNameChangeFinished), null);
				MyPlayer.Me.Username = name;
			}
			else
			{
				PopupController.Instance.ShowPlainText(ScriptLocalization.Get("ERROR"), ScriptLocalization.Get("INTENET_REQUIRED"), null, true, true);
			}
		});
	}

	public static void OnNameChangeFinished(Backend.JsonResponse jsonResponse)
	{
		if (jsonResponse.success)
		{
			// The cache is read before the new values are applied and written back only at the
			// end. Diamonds and freeNameChanges default to 0 if the response lacks them.
			Singleton<NetCacheDataManager>.Instance.readJson("OnNameChangeFinished");
			JsonObject latestResponse = EconomyHelper.LatestResponse;
			int @int = jsonResponse.json.GetInt("diamonds", 0);
			int int2 = jsonResponse.json.GetInt("freeNameChanges", 0);
			latestResponse["diamonds"] = @int;
			latestResponse["freeNameChanges"] = int2;
			EconomyHelper.LatestResponse = latestResponse;
			Singleton<NetCacheDataManager>.Instance.setDiamond(@int);
			economy economy = Singleton<NetCacheDataManager>.Instance.getEconomy();
			economy.freeNameChanges = int2;
			Singleton<NetCacheDataManager>.Instance.playerInfo._username = MyPlayer.Me.Username;
			Singleton<NetCacheDataManager>.Instance.writeJson(false, "OnNameChangeFinished");
		}
		else
		{
			UnityEngine.Debug.Log("name change failed");
		}
	}

	public override void Update()
	{
		base.Update();
		// Pressing Return while the edit view is active submits the name, just like the confirm
		// button.
		if (this.editRoot.activeInHierarchy && UnityEngine.Input.GetKeyDown(KeyCode.Return))
		{
			this.OnNameChange();
		}
	}
}
