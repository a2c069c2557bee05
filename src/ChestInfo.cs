/*
 * Holds one chest-table row and turns it into part rewards. Parse fills three pairs of pool id and
 * count from JSON. The public GetPartsInfosByPartsPool then draws from each pool in turn into one
 * list, finding the pools through LocalDataManager, so that table must be loaded first.
 */
using SimpleJson;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 对应Chest表的一行数据
/// </summary>
public class ChestInfo
{
    //表格属性
    public int           id;                     //宝箱表ID
    public int           currentPartsPoolId;     //当前奖励赛赢后掉落零件池ID
    public int           currentPartsRandomNum;  //掉几个零件
    public int           incentivePartsPoolId;   //稀有奖励赛赢后掉落零件池ID
    public int           incentivePartsRandomNum; 
    public int           asPartsPoolId;          //AS赛掉落零件池ID
    public int           asPartsRandomNum;

    public ChestInfo()
    {

    }

    public void Parse(SimpleJson.JsonObject jsonObject)
    {
        id = jsonObject.GetInt("id");
        currentPartsPoolId = jsonObject.GetInt("currentPartsPoolId");
        currentPartsRandomNum = jsonObject.GetInt("currentPartsRandomNum");
        incentivePartsPoolId = jsonObject.GetInt("incentivePartsPoolId");
        incentivePartsRandomNum = jsonObject.GetInt("incentivePartsRandomNum");
        asPartsPoolId = jsonObject.GetInt("asPartsPoolId");
        asPartsRandomNum = jsonObject.GetInt("asPartsRandomNum");
    }

    /// <summary>
    /// A pool id with no loaded pool logs the id in red and adds nothing, so the returned list can
    /// be shorter than the sum of the three counts.
    /// </summary>
    private void GetPartsInfosByPartsPool(int id, int num, ref List<PartsInfo> partsInfos)
    {
        PartsPoolInfo partsPoolInfo = LocalDataManager.Instance.GetPartsPoolInfoById(id);
        if(null != partsPoolInfo)
        {
            partsPoolInfo.GetPartsInfosByProb(num, partsInfos);
        }
        else
        {
            U2.Debugger.LogFormatColor("red", "宝箱数据错误,零件池id = {0}", id);
        }
    }

    /// <summary>
    /// 根据零件池获取零件，三个零件池可能存在同一个零件池的情况
    /// </summary>
    /// <returns></returns>
    public List<PartsInfo> GetPartsInfosByPartsPool()
    {
        // All three draws append to this one list, and the pool skips parts already in it. So no
        // part appears twice, even when two ids name the same pool.
        List<PartsInfo> partsInfos =new List<PartsInfo>();
        GetPartsInfosByPartsPool(currentPartsPoolId, currentPartsRandomNum, ref partsInfos);
        GetPartsInfosByPartsPool(incentivePartsPoolId, incentivePartsRandomNum, ref partsInfos);
        GetPartsInfosByPartsPool(asPartsPoolId, asPartsRandomNum, ref partsInfos);
        return partsInfos;
    }
}
