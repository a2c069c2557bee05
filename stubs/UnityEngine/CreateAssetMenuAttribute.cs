// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public sealed partial class CreateAssetMenuAttribute : System.Attribute
    {
        public CreateAssetMenuAttribute() { }
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}

