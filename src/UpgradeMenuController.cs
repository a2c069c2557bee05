/*
 * Runs the car upgrade screen. On enable it resets transient UI and calls UpdateItems, which fills
 * every upgrade item with price and availability for the selected car and shows summed progress.
 * BuyUpgrade checks soft currency and blocks input with purchaseMask while the server upgrade
 * request runs. On the reply it either plays the upgrade animation and refreshes the items or
 * shows an error. Without enough coins it offers a bundle or a trip to the coin shop. Update hides
 * the animation once it has played through.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UpgradeMenuController : BaseMenuController {

	public TextMeshProUGUI upgradeCount;
	public CarSelectorSwap carSelector;

	public ScrollRect upgradeScroll;

	public List<UpgradeItemController> upgradeItems = new List<UpgradeItemController>();

	public Animator upgradeAnim;

	public GameObject purchaseMask;

	private void OnEnable() {
		CarInfo car = CarManager.Instance.GetSelectedCar();
		// The flag is consumed here, so the skin is refreshed only once after it was set.
		if(ChestOpenController.chestPurkka){
			ChestOpenController.chestPurkka = false;
			carSelector.UpdateSkin();
		}
		upgradeAnim.gameObject.SetActive(false);
		purchaseMask.SetActive(false);

		UpdateItems();
		MenuTutorialController.Instance.CheckTutorialUpgradePurchase();
	}

	public  void UpdateItems(){
		int upgrades = 0;
		int maxUpgrades = 0;
		for(int i = 0 ; i < upgradeItems.Count ; i++){
			CarInfo car = CarManager.Instance.GetSelectedCar();
			CarUpgradeManager.UpgradeData data = CarUpgradeManager.Instance.GetUpgradeData(car, upgradeItems[i].upgradeType);
			upgrades += data.count;
			maxUpgrades += data.countTotal;
			// An item is buyable while its count is below countTotal. The label sums counts over
			// all items, for example 3/10.
			bool canBuy = data.count < data.countTotal;
			upgradeItems[i].SetInfo(car, CarUpgradeManager.Instance.GetUpgradePrice(car, upgradeItems[i].upgradeType), canBuy) ;
		}

		if(upgradeCount!=null){
			upgradeCount.text = ScriptLocalization.Get("UPGRADE_COUNT") + ": "+upgrades+"/"+maxUpgrades;
		}
	}

	public void BuyUpgrade(GameObject sender) {
		UpgradeItemController upItem = sender.GetComponent<UpgradeItemController>();
		if(CurrencyManager.Instance.CanPurchase(CurrencyManager.CurrencyType.SOFT, upItem.priceController.GetPrice())){
			// The mask stays up until the reply arrives. If the player has left the menu by then,
			// it stays active until the next OnEnable hides it.
			purchaseMask.SetActive(true);
			EconomyHelper.Upgrade(CarManager.Instance.GetSelectedCar().prefabName, (int)upItem.upgradeType, delegate(Backend.JsonResponse result) 
				{

					// Replies that arrive after the player has left the upgrade menu change
					// nothing.
					if(!MenuStateController.Instance.IsMenu(MenuState.UPGRADE)){
						return;
					}
					purchaseMask.SetActive(false);
					if (result.success) {
						upgradeAnim.gameObject.SetActive(true);
						SoundManager.Instance.PlaySound("UPGRADE");
						CarUpgradeManager.UpgradeDone(upItem.upgradeType, upItem.priceController.GetPrice());
						CarUpgradeManager.UpgradeData upgradeData = CarUpgradeManager.Instance.GetUpgradeData(CarManager.Instance.GetSelectedCar(), upItem.upgradeType);
						UpdateItems();

						Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.Economy, InfocEconomy.GetEconomyInfocDatas(1, upItem.priceController.GetPrice() , CarManager.Instance.GetSelectedCar().prefabName, 0, string.Empty, 102));
						MenuTutorialController.Instance.CloseUpgradeTutorial(false);
					}
					else{

						PopupController.Instance.ShowPlainText(ScriptLocalization.Get("ERROR"), ScriptLocalization.Get("ERROR_GENERIC"), null, true, true);
						Debug.LogError(result.json.ToString());

						MenuTutorialController.Instance.CloseUpgradeTutorial(true);
						
					}
			});

			Debug.Log("upgrade: " + upItem.upgradeType + " car: " + CarManager.Instance.GetSelectedCar().prefabName);
		} else {

			if(MyAdManager.Instance.CanShowOffer("bundlepack1")){
				MyAdManager.Instance.ShowOffer("OUT_OF_COINS");
			}else{
				MenuTutorialController.Instance.CloseUpgradeTutorial(true);
				PopupController.Instance.ConfirmationPopup(ScriptLocalization.Get("OUT_OF_COINS"),ScriptLocalization.Get("GO_SHOP_COINS"), delegate(bool okShop) {
					if (okShop) {
						Debug.Log("can open coins now");
						// Set before opening the shop so that it opens on the coins tab.
						ShopTabController.openState = ShopState.COINS;
						MenuStateController.Instance.OpenMenu(MenuState.SHOP);
					}
				},true);
			}
		}
	}

	public override void Update() {
		base.Update();
		// normalizedTime reaches 1 after one full pass of the current state on layer 0.
		if (upgradeAnim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1) {
			upgradeAnim.gameObject.SetActive(false);
		}
	}

	public void OnBuyUpgrade(GameObject sender) {
		BuyUpgrade(sender);
	}
}
