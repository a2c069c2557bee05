// Marks a data row type with the JSON table it is read from and the asset list it is stored in.
using System;

[AttributeUsage(AttributeTargets.Class)]
public class DataFromJsonAttribute : Attribute
{
    public Type dataListType;
    public string jsonPath;
    public string assetPath;

    public DataFromJsonAttribute(Type dataListType)
    {
        this.dataListType = dataListType;
    }
}
