// GENERATED SKELETON (game threading) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class UnityThreadDispatcher : UnityEngine.MonoBehaviour
{
    public static void RunOnMainThread(Action a0) { }
}
