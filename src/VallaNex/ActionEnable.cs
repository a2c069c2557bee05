// GENERATED SKELETON (VallaNex action framework) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace VallaNex
{
    public partial class ActionEnable : VallaNex.Action
    {
        public ActionEnable(UnityEngine.GameObject a0) { }
    }
}

