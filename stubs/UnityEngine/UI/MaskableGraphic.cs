// GENERATED SKELETON (UnityEngine.UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.UI
{
    public abstract partial class MaskableGraphic : UnityEngine.UI.Graphic
    {

    }
}

