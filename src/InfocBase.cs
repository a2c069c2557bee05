/*
 * Base class for the analytics tables. The constructor lets each subclass set its table names and
 * ordered key list. SetInfocDatas resets the data to defaults and then fills values by key
 * position, and GetInfocDatas turns the dictionary into key=value strings. Subclasses may override
 * SetDefaultData to add extra fields.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class InfocBase
{
    protected string _androidTableName = null;
    public string TableName
    {
        get
        {
            return _androidTableName;
        }
    }

    protected string _iosTableName = null;

    protected List<string> _infocKeys = new List<string>();
    protected Dictionary<string, System.Object> _infocDatas = new Dictionary<string, System.Object>();
    protected InfocBase()
    {
        // Both are virtual calls made from the base constructor, so an override must not depend on
        // anything a derived constructor body sets.
        SetTableName();
        SetInfocKeys();
    }

    protected abstract void SetTableName();
    protected abstract void SetInfocKeys();

    protected virtual void SetDefaultData()
    {
        _infocDatas["uptime"] = Utils.Timestamp();
        _infocDatas["network"] = InfocNativeUtil.Instance.GetNetworkType();
        for (int i = 0; i < _infocKeys.Count; i++)
        {
            // Every key starts at 0, so a short objects array leaves its trailing keys at 0.
            _infocDatas[_infocKeys[i]] = 0;
        }
    }

    public void SetInfocDatas(object[] objects)
    {
        SetDefaultData();
        for (int i = 0; i < objects.Length; i++)
        {
            // Values map to keys by index, and an array longer than _infocKeys throws once the
            // index passes the key count.
            _infocDatas[_infocKeys[i]] = objects[i];
        }
    }

    public string[] GetInfocDatas()
    {
        List<string> datas = new List<string>();
        foreach (KeyValuePair<string, System.Object> item in _infocDatas)
        {
            datas.Add(item.Key + "=" + item.Value);
        }
        return datas.ToArray();
    }

}
