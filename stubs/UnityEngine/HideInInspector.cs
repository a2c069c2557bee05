// Stand-in for UnityEngine.HideInInspector: a field the editor does not show (so it is not filled here).
using System;
namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}
