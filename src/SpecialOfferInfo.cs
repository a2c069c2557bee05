/*
 * One row of the special offer table. Parse reads plain fields and two "min_max" strings: one for
 * the cup range tested by IsInCupRange, the other for the range drawn by GetMissIntervalByRandom.
 * LocalDataManager builds these rows and searches them.
 */
using System;
using UnityEngine;

/// <summary>
/// 对应SpecialOffer表，用于配置 
/// </summary>
public class SpecialOfferInfo
{
    //表格属性
    public int id;                  //ID
    public int arenaLevel;          //SpecialOffer等级  
    int _cupMin;                    //杯数最小值
    int _cupMax;                    //杯数最大值                       
    public string arenaName;        //SpecialOffer名
    public string productId;        //购买项：bundleId
    public int bargain;             //折扣
    public ItemType itemType1;      //物品1类型
    public int itemValue1;          //物品1数量
    public ItemType itemType2;      //物品2类型
    public int itemValue2;          //物品2数量
    public ItemType itemType3;      //物品3类型
    public int itemValue3;          //物品3数量
    public int purchaseInterval;    //触发时间（小时）
    int _missIntervalMin;           //出现时间随机最小值
    int _missIntervalMax;           //出现时间随机最大值


    public SpecialOfferInfo()
    {

    }

    public void Parse(SimpleJson.JsonObject jsonObject)
    {
        id = jsonObject.GetInt("id");
        arenaLevel = jsonObject.GetInt("arenaLevel");
        String cupRange = jsonObject.GetString("cupRange");
        // "100_199" sets _cupMin to 100 and _cupMax to 199. A string with no underscore leaves
        // both at 0, parts after the second are ignored, and a non-numeric part throws.
        String[] cupRangeSplits = cupRange.Split('_');
        if(null != cupRangeSplits && cupRangeSplits.Length >=2)
        {
            _cupMin = System.Convert.ToInt32(cupRangeSplits[0]);
            _cupMax = System.Convert.ToInt32(cupRangeSplits[1]);
        }
        arenaName = jsonObject.GetString("arenaName");
        productId = jsonObject.GetString("productId");
        bargain = jsonObject.GetInt("bargain");
        // Item types are stored as ints and cast straight to ItemType without a range check.
        itemType1 = (ItemType)jsonObject.GetInt("itemType1");
        itemValue1 = jsonObject.GetInt("itemValue1");
        itemType2 = (ItemType)jsonObject.GetInt("itemType2");
        itemValue2 = jsonObject.GetInt("itemValue2");
        itemType3 = (ItemType)jsonObject.GetInt("itemType3");
        itemValue3 = jsonObject.GetInt("itemValue3");
        purchaseInterval = jsonObject.GetInt("purchaseInterval");
        String missInterval = jsonObject.GetString("missInterval");
        String[] missIntervalSplits = missInterval.Split('_');
        if(null != missIntervalSplits && missIntervalSplits.Length >=2)
        {
            _missIntervalMin = System.Convert.ToInt32(missIntervalSplits[0]);
            _missIntervalMax = System.Convert.ToInt32(missIntervalSplits[1]);
        }
    }

    /// <summary>
    /// 评判杯数值是否在
    /// </summary>
    /// <param name="cup"></param>
    /// <returns></returns>
    public bool IsInCupRange(int cup)
    {
        // Inclusive at both ends, so with 100_199 both 100 and 199 match; with both bounds at 0,
        // only a cup count of 0 matches.
        if(cup >= _cupMin && cup <= _cupMax)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 无效时间随机范围
    /// </summary>
    /// <returns></returns>
    public int GetMissIntervalByRandom()
    {
        // Integer Range excludes the maximum, so "2_5" yields 2, 3 or 4.
        return UnityEngine.Random.Range(_missIntervalMin, _missIntervalMax);
    }
}
