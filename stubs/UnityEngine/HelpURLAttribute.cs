// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class HelpURLAttribute : System.Attribute
    {
        public HelpURLAttribute(string a0) { }
    }
}

