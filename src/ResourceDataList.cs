/*
 * Resource table held in the base list. GetResourceById scans it in order and returns the first
 * row with that id, or logs an error and returns null when none matches.
 */
using UnityEngine;

/// <summary>
/// 道具或物资配置的静态数据类
/// </summary>
public class ResourceDataList : AssetData<ResourceData>
{
    /// <summary>
    /// 通过物资ID来获取物品的静态信息
    /// </summary>
    /// <param name="id">物资ID</param>
    /// <returns></returns>
    public ResourceData GetResourceById(int id)
    {
        for (int i = 0; i < dataList.Count; i++)
        {
            if (dataList[i].id == id)
            {
                return dataList[i];
            }
        }
        Debug.LogError(string.Format("The id = {0} is not found in the configuration file.", id));
        return null;
    }



}
