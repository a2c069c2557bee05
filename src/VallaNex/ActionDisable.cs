// GENERATED SKELETON (VallaNex action framework) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace VallaNex
{
    public partial class ActionDisable : VallaNex.Action
    {
        public ActionDisable(UnityEngine.GameObject a0) { }
    }
}

