// GENERATED SKELETON (game UI popup) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class InputPopupHelper : UnityEngine.MonoBehaviour
{
    public UnityEngine.UI.Text text;
}
