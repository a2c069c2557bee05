// GENERATED SKELETON (game UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class DropDownMenuItem : UnityEngine.MonoBehaviour
{
    public dynamic checkMark;
    public event Action onClick;
    public virtual void SetInfo(string a0, string a1, bool a2) { }
    public string value;
}
