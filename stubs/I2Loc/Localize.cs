// GENERATED SKELETON (I2 Localization (I2.Loc)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace I2.Loc
{
    public partial class Localize : UnityEngine.MonoBehaviour
    {
        public string Term { get; set; }
    }
}

