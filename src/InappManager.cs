/*
 * Keeps a list of purchases whose rewards are handed out later, and grants the AE86 car when its
 * product is bought. Callers add purchases with AddPurchase. OnDealPurchase then classifies each
 * one with GetInappType and completes accepted activity purchases and every AE86 purchase through
 * InappHelper.OnDealPurchase, removing only those it completed. The class also listens to
 * InappHelper.OnPurchase, so a successful AE86 purchase from either InappHelper path triggers
 * GetAE86Car.
 */
using UnityEngine;
using U2;
using SimpleJson;
using UnityEngine.Purchasing;
using System.Collections.Generic;

public class InappManager : MonoBehaviour
{
    #region Fields
    public static InappManager Instance;

    public List<PurchaseEventArgs> purchases = new List<PurchaseEventArgs>();
    #endregion

    #region UnityMethods
    /// <summary>
    /// Unlike InappHelper, each new instance overwrites the static Instance.
    /// </summary>
    void Awake()
    {
        Instance = this;
        InappHelper.OnPurchase += OnPurchase;
    }

    void OnDestroy()
    {
        InappHelper.OnPurchase -= OnPurchase;
        purchases.Clear();
    }
    #endregion

    #region Methods
    public void AddPurchase(PurchaseEventArgs e)
    {
        if (e == null)
            return;
        U2.Debugger.LogFormatColor("red", "Product Id = {0}", e.purchasedProduct.definition.id);
        purchases.Add(e);
    }

    /// <summary>
    /// True while any added purchase is still waiting to be handled.
    /// </summary>
    public bool IsReplacementOrder()
    {
        return purchases.Count > 0;
    }

    /// <summary>
    /// Completed purchases are gathered first and removed after the loop, so the list is not
    /// modified while it is being indexed. Normal purchases, and activity purchases the
    /// ActivityManager rejects, stay in the list for a later call.
    /// </summary>
    public void OnDealPurchase()
    {
        List<PurchaseEventArgs> tempPurchases = new List<PurchaseEventArgs>();
        for (int i = 0; i < purchases.Count; i++)
        {
            PurchaseEventArgs e = purchases[i];
            InappType type = GetInappType(e);
            if (type == InappType.Activity)
            {
                if (SingletonMono<ActivityManager>.Instance.IsCanDealPurchase(e.purchasedProduct))
                {
                    InappHelper.Instance.OnDealPurchase(e);
                    tempPurchases.Add(e);
                }
            }
            else if (type == InappType.AE86)
            {
                InappHelper.Instance.OnDealPurchase(e);
                tempPurchases.Add(e);
            }
        }

        for (int i = 0; i < tempPurchases.Count; i++)
        {
            purchases.Remove(tempPurchases[i]);
        }
    }

    private void OnPurchase(Product product, bool success)
    {
        if (success && product.definition.id == ActivityUtils.Key_ProductId_AE86)
        {
            GetAE86Car();
        }
    }

    /// <summary>
    /// Unlocks the car by name before looking it up. The skin grant, save, server sync and unlock
    /// display run only when the car definition exists. The first entry of
    /// FootBallWorldCup_CarSkins is added to the owned skins and set as current, and the cache
    /// edits sit between readJson and writeJson.
    /// </summary>
    public static void GetAE86Car()
    {
        Singleton<NetCacheDataManager>.Instance.unlockCarByName(ActivityUtils.FootBallWorldCup_CarName);
        CarInfo carInfo = CarManager.Instance.GetCarByName(ActivityUtils.FootBallWorldCup_CarName);
        if (carInfo != null)
        {
            Singleton<NetCacheDataManager>.Instance.readJson("CarAE86");

            CarSkinDef def = carInfo.GetSkin(ActivityUtils.FootBallWorldCup_CarSkins[0]);
            if (null != def)
            {
                Singleton<NetCacheDataManager>.Instance.addSkin(carInfo.prefabName, def.uniqueID);
                carInfo.SetSkin(ActivityUtils.FootBallWorldCup_CarSkins[0]);
            }

            Singleton<NetCacheDataManager>.Instance.writeJson(false, "CarAE86");
            Backend.Instance.Refresh(null);
            Singleton<NetCacheDataManager>.Instance.syncCacheDataToServer(true);

            CarManager.Instance.SetUnlockedCarID(CarManager.Instance.GetCarIdByCar(carInfo));
            CarManager.Instance._bIsShowFirstCarBuild = true;
            CarManager.Instance.CheckForUnlock();
        }
    }

    /// <summary>
    /// Activity ids, including Key_ProductId_FootBall_AE86, are checked first. Only
    /// Key_ProductId_AE86 maps to AE86, and any other id is Normal.
    /// </summary>
    public static InappType GetInappType(PurchaseEventArgs e)
    {
        InappType type = InappType.Normal;
        if (e.purchasedProduct.definition.id == ActivityUtils.Key_ProductId_Pay ||
            e.purchasedProduct.definition.id == ActivityUtils.Key_ProductId_SpecialOffer_Pack1 ||
            e.purchasedProduct.definition.id == ActivityUtils.Key_ProductId_SpecialOffer_Pack2 ||
            e.purchasedProduct.definition.id == ActivityUtils.Key_ProductId_SpecialOffer_Pack3 ||
            e.purchasedProduct.definition.id == ActivityUtils.Key_ProductId_SpecialOffer_Pack4 ||
            e.purchasedProduct.definition.id == ActivityUtils.Key_ProductId_SpecialOffer_Pack5 ||
            e.purchasedProduct.definition.id == ActivityUtils.Key_ProductId_SpecialOffer_Pack6 ||
            e.purchasedProduct.definition.id == ActivityUtils.Key_ProductId_SpecialOffer_Pack7 ||
            e.purchasedProduct.definition.id == ActivityUtils.Key_ProductId_SpecialOffer_Pack8 ||
            e.purchasedProduct.definition.id == ActivityUtils.Key_ProductId_SpecialOffer_Pack9 ||
            e.purchasedProduct.definition.id == ActivityUtils.Key_ProductId_FootBall_AE86 
            )
        {
            type = InappType.Activity;
        }
        else if (e.purchasedProduct.definition.id == ActivityUtils.Key_ProductId_AE86)
        {
            type = InappType.AE86;
        }
        return type;
    }
    #endregion
}
