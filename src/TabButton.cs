// GENERATED SKELETON (game UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class TabButton : UnityEngine.MonoBehaviour
{
    public int index;
    public MenuState menuState;
    public UnityEngine.RectTransform rectTransform;
    public ShopState shopState;
}
