// GENERATED SKELETON (TextMesh Pro (TMPro)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace TMPro
{
    public partial class TextMeshProUGUI : TMPro.TMP_Text
    {

    }
}

