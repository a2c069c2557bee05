// GENERATED SKELETON (DOTween (DG.Tweening)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace DG.Tweening
{
    public partial class DOTween
    {
        public static int Kill(object targetOrId, bool complete = false) { return default; }
    }
}

