// GENERATED SKELETON (VallaNex action framework) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace VallaNex
{
    public partial class ActionDestroy : VallaNex.Action
    {
        public ActionDestroy(UnityEngine.GameObject a0) { }
    }
}

