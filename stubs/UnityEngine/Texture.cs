// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class Texture : UnityEngine.Object
    {
        public int height { get; set; }
        public int width { get; set; }
    }
}

