// GENERATED SKELETON (game economy) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class EconomyHelper
{
    public static object Coins;
    public static void ConsumeChestOpenVideo() { }
    public static object Diamonds;
    public static void FreeDiamonds(Action<Backend.JsonResponse> a0) { }
    public static EconomyHelper.IntervalHelper GetChestBoost() { return default; }
    public static dynamic GetChestOpenVideos() { return default; }
    public static dynamic GetFreeDiamonds() { return default; }
    public static dynamic GetFreeDisconnects() { return default; }
    public static void Inapp(string a0, string a1, Action<dynamic> a2) { }
    public static bool isPurchases;
    public static SimpleJson.JsonObject LatestResponse;
    public static int Level;
    public static event Action OnEconomyChanged;
    public static void PurchaseNitro(int a0, Action<Backend.JsonResponse> a1) { }
    public static void PurchaseTire(int a0, Action<Backend.JsonResponse> a1) { }
    public static object Rank;
    public static void Refresh(dynamic a0) { }
    public static void Skin(string a0, dynamic a1, Action<Backend.JsonResponse> a2) { }
    public static void Unlock(string a0, int a1, Action<dynamic> a2) { }
    public static void Upgrade(string a0, int a1, Action<Backend.JsonResponse> a2) { }
    public partial class IntervalHelper
    {
        public virtual float getTimeLeft() { return default; }
        public virtual int getValue() { return default; }
        public System.DateTime infiniteEnds;
        public bool infiniteValue;
        public bool isInfiniteTimed;
        public int maxValue;
    }
}
