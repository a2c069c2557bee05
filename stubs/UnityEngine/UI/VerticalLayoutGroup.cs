// GENERATED SKELETON (UnityEngine.UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.UI
{
    public partial class VerticalLayoutGroup : UnityEngine.UI.HorizontalOrVerticalLayoutGroup
    {

    }
}

