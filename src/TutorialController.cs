// GENERATED SKELETON (game tutorial) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class TutorialController : UnityEngine.MonoBehaviour
{
    public static TutorialController Instance;
    public static event Action OnTutorialClose;
    public virtual void ShowTutorial(int a0) { }
    public virtual void ShowTutorialManual() { }
}
