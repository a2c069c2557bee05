// Stand-in for UnityEngine.SerializeField: marks a private field the editor fills and Instantiate copies.
using System;
namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
