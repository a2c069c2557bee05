/*
 * A weighted pool of fifteen part entries. Parse reads the weights and turns them into consecutive
 * probability intervals. GetPartsInfosByProb then draws a number in [0, 1), finds the interval it
 * falls in and resolves the id through LocalDataManager.
 */
using SimpleJson;
using System.Collections.Generic;
using System;

/// <summary>
/// 零件池
/// </summary>
public class PartsPoolInfo
{
    public int id;                              //表格属性
    public List<PartsProbInfo> partsProbInfos;  //每个零件ID和对应的出现权重
    public int totalProbValue;                  //总权重

    public PartsPoolInfo()
    {

    }

    public void Parse(JsonObject jsonObject)
    {
        id = jsonObject.GetInt("id");
        partsProbInfos = new List<PartsProbInfo>();
        // Reads columns part1 to part15 and part1_prob to part15_prob. totalProbValue grows
        // through ref, so Parse expects a fresh object. Example: weights 2, 3 and 5 with the rest
        // 0 give a total of 10 and intervals [0, 0.2), [0.2, 0.5) and [0.5, 1.0). Zero-weight
        // entries get empty intervals and are never drawn.
        for (int i = 1; i < 16; i++)
        {
            PartsProbInfo partsProbInfo = new PartsProbInfo();
            partsProbInfo.Parse(jsonObject, i, ref totalProbValue);
            partsProbInfos.Add(partsProbInfo);
        }

        float probabilityMin = 0;
        int count = partsProbInfos.Count;
        for (int i = 0; i < count; i++)
        {
            partsProbInfos[i].CalculateProbability(totalProbValue, ref probabilityMin);
        }
    }

    /// <summary>
    /// 随机获取一个零件配置
    /// </summary>
    /// <returns></returns>
    public PartsInfo GetPartsInfoByRandom()
    {
        // Uniform over all fifteen entries and ignores weights, so zero-weight entries can be
        // returned here.
        return LocalDataManager.Instance.GetPartsInfoById(partsProbInfos[UnityEngine.Random.Range(0, partsProbInfos.Count)].id);
    }

    /// <summary>
    /// 按权重随机获取一个零件
    /// </summary>
    /// <returns></returns>
    PartsProbInfo GetPartsProbInfoByProb()
    {
        //随机一个数字
        float randomProbability = UnityEngine.Random.Range(0, totalProbValue) / (float)totalProbValue;
        //计算它落在哪一个概率区间里
        for (int i = 0; i < partsProbInfos.Count; i++)
        {
            // Integer Range excludes totalProbValue, so with a total of 10 the draw is 0.0 to 0.9
            // in steps of 0.1. For example, 0.3 lands in [0.2, 0.5).
            if(partsProbInfos[i].IsInProbability(randomProbability))
            {
                return partsProbInfos[i];
            }
        }

        return null;
    }

    public void GetPartsInfosByProb(int num, List<PartsInfo> partsInfos)
    {
        int count = 0;
        while(count < num)
        {
            PartsProbInfo partsProbInfo = GetPartsProbInfoByProb();
            if(null == partsProbInfo)
            {
                // Misses, ids already in the list and ids with no loaded part are all retried
                // without counting. So a call that returns has added exactly num new distinct
                // parts.
                continue;
            }
            //查找是否已经存在
            if(partsInfos.Exists((PartsInfo p) => {return p.id == partsProbInfo.id;}))
            {
                continue;
            }
            //添加
            PartsInfo partsInfo = LocalDataManager.Instance.GetPartsInfoById(partsProbInfo.id);
            if(null == partsInfo)
            {
                continue;
            }
            partsInfos.Add(partsInfo);
            count++;
        }
    }
}
