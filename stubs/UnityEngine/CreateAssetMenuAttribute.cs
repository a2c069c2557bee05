// Stand-in for UnityEngine.CreateAssetMenuAttribute: editor menu entry for a ScriptableObject type.
using System;
namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }
}
