// GENERATED SKELETON (game UI popup) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class TimeTrialPopupHelper : UnityEngine.MonoBehaviour
{
    public virtual void SetInfo(Highscore a0, string a1) { }
}
