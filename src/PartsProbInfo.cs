/*
 * One weighted entry of a part pool: its id, its weight, and the half-open slice of [0, 1) that
 * the weight owns, which is set once the pool total is known.
 */
using SimpleJson;
using UnityEngine;
public class PartsProbInfo
{
    public int id;                  //零件ID
    public int probValue;           //权重
    float _probability;             //随机到的概率 
    float _probabilityMin;            //概率区间最小值
    float _probabilityMax;            //概率区间最大值
    float _randomProbability;         //随机生成的概率值



    public PartsProbInfo()
    {

    }

    public void Parse(JsonObject jsonObject, int index, ref int totalProbValue)
    {
        id = jsonObject.GetInt(string.Format("part{0}", index));
        probValue = jsonObject.GetInt(string.Format("part{0}_prob", index));
        totalProbValue += probValue;

    }

    /// <summary>
    /// 计算概率和设置区间值
    /// </summary>
    /// <param name="totalProbValue"></param>
    /// <param name="probabilityMin"></param>
    public void CalculateProbability(float totalProbValue, ref float probabilityMin)
    {
        // totalProbValue is a float parameter, so this division is done in floating point. The
        // running minimum passed by ref starts each slice where the previous one ended.
        _probability = probValue/totalProbValue;
        _probabilityMin = probabilityMin;
        _probabilityMax = _probabilityMin + _probability;
        probabilityMin = _probabilityMax;
    }

    /// <summary>
    /// 随机数是否落在本零件的概率区间内
    /// </summary>
    /// <param name="randomProbability"></param>
    /// <returns></returns>
    public bool IsInProbability(float randomProbability)
    {
        // Stored only for Log. The minimum is inclusive and the maximum exclusive, so adjacent
        // slices never both match.
        _randomProbability = randomProbability;
        if(randomProbability >= _probabilityMin && randomProbability < _probabilityMax)
        {
            return true;
        }

        return false;
    }

    public void Log()
    {
        U2.Debugger.LogFormatColor("yellow", "零件ID:{0},权重是：{1}, 随机数是:{2},概率最小值:{3},概率最大值:{4},时间：{5}", id, probValue, _randomProbability, _probabilityMin, _probabilityMax, Time.realtimeSinceStartup);
    }
}
